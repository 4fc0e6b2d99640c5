/*
 * Carries a token with its expiry, the account's names, user name, mobile and MRN, plus a list of
 * patients. The constructor starts Patients as an empty list, so a new instance has an empty list
 * rather than null unless one is assigned.
 */
using System;
using System.Collections.Generic;

namespace SyveRio.Shared
{
    public class TokenModel : BaseModel
    {
        public TokenModel()
        {
            Patients = new List<PatientModel>();
        }
       
        public int Id { get; set; }
        public string? Token { get; set; }
        public string? Name { get; set; }
        public string? ArabicName { get; set; }
        public DateTime ExpiresOn { get; set; }
        public string? UserName { get; set; }
        public string? Mobile { get; set; }
        public string? MRN { get; set; }

        public List<PatientModel>? Patients { get; set; }
    }
}
