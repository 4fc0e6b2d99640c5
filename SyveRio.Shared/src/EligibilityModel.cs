/*
 * Holds an insurance eligibility result: error code and text, transaction name, an API status, and
 * the list of insurance policies found for the patient.
 */
using System;
using System.Collections.Generic;

namespace SyveRio.Shared
{
    public class EligibilityModel
    {
        /// <summary>
        /// Starts Insurance as an empty list, so a result with no policies still iterates safely
        /// unless the list is later set to null.
        /// </summary>
        public EligibilityModel()
        {

            this.Insurance = new List<Insurance>();
        }
        public string ErrorCode { get; set; }
        public string Error { get; set; }

        public string TransactionName { get; set; }

        public string ApiStatus { get; set; }

        public List<Insurance> Insurance { get; set; }

    }
    /// <summary>
    /// One insurance policy: site eligibility, policy number, company, class, holder, issue and
    /// expiry dates, and coverage limits.
    /// </summary>
    public class Insurance
    {

        public string SiteEligibility { get; set; }

        public string PolicyNumber { get; set; }

        public string InsuranceCompanyName { get; set; }

        public string ClassName { get; set; }

        public string PolicyHolder { get; set; }
        public DateTime IssueDate { get; set; }
        public DateTime ExpiryDate { get; set; }

        /// <summary>
        /// DeductibleRate and MaxLimit are strings, while the limits and percentages below are
        /// decimals, so only the latter can be used in arithmetic without parsing.
        /// </summary>
        public string DeductibleRate { get; set; }

        public string MaxLimit { get; set; }

        public decimal ApprovalLimit { get; set; }

        public decimal BrandPercent { get; set; }

        public decimal BrandMaximum { get; set; }

        public decimal GenericPercent { get; set; }
        public decimal GenericMaximum { get; set; }
    }
}
