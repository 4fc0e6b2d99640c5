/*
 * Summary of one patient: identity and nationality, name, birth date, gender, guarantor, insurance
 * and its expiry, file number, whether the patient is the main one, balance and an optional
 * amount.
 */
using System;

namespace SyveRio.Shared
{
    public class PatientDetailsModel : BaseModel
    {
        public int PatientId { get; set; }
        public string Nationality { get; set; }
        public string NationalId { get; set; }
        public string PatientName { get; set; }
        public DateTime DateOfBirth { get; set; }
        public string Gender { get; set; }
        public string GuarantorName { get; set; }
        public string Insurance { get; set; }
        public DateTime InsuranceExpiry { get; set; }
        public string FileNumber { get; set; }
        public bool IsMain { get; set; }
        /// <summary>
        /// PatientBalance is non-nullable and reads 0 when absent, while Amount is nullable, so
        /// only Amount can tell no value from zero.
        /// </summary>
        public decimal PatientBalance { get; set; }
        public decimal? Amount { get; set; }

    }
}
