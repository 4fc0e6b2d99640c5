/*
 * Reads payers and checks eligibility by patient, payer, branch and language. The interface is
 * internal to its assembly.
 */
using SyveRio.Shared;

namespace SyveRio.Services.CheckEligibility
{
    interface ICheckEligibilityService
    {
        Task<IList<PayerModel>> ReadPayerList();
        Task<EligibilityModel> CheckAligibility(int patient, int payer, int branch, LanguageType language);

    }
}
