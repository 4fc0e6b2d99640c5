/*
 * Validation outcomes: an enum of result kinds and two result classes, one carrying a profile and
 * the other a token, patient sequence and national id.
 */
namespace SyveRio.Shared
{
    /// <summary>
    /// Numbered from 1, with 98 and 99 as special cases; no member is 0, so a default value matches
    /// no name.
    /// </summary>
    public enum ValidationResultType
    {
        NewPatient = 1,
        ValidUser = 2,
        ValidPatient = 3,
        ValidMemeber = 4,
        NewMember = 5,
        NewMemberPatientFile = 6,
        InvalidRegisteredData = 98,
        NA = 99
    }

    public  class ValidationResultModel : BaseModel
    {
        public ValidationResultModel ()
	    {
            Profile = new ProfileModel();
	    }

        public string? Code { get; set; }
        public ValidationResultType ValidatationResult { get; set; }

        public ProfileModel Profile { get; set; }
    }

     public class ValidationResultModel2 : BaseModel
    {
        public ValidationResultModel2()
        {
            Token = new TokenModel();
        }
        public string? Code { get; set; }
        public int PatientSeq { get; set; }
        public ValidationResultType ValidatationResult { get; set; }

        public TokenModel? Token { get; set; }

        public string? NationalId { get; set; }
    }
}
