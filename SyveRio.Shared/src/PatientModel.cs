/*
 * One patient linked to an account: ids, MRN, mobile, full, first and last names in English and
 * Arabic, and whether this is the main patient.
 */
namespace SyveRio.Shared
{
    public class PatientModel : BaseModel
    {
        /// <summary>
        /// Id and PatientId are two separate integers; nothing here keeps them equal.
        /// </summary>
        public int Id { get; set; }
        public int PatientId { get; set; }
        public string MRN { get; set; }
        public string Mobile { get; set; }
        public string EnglishName { get; set; }
        public string ArabicName { get; set; }
        public string EnglishFirstName { get; set; }
        public string ArabicFirstName { get; set; }
        public string EnglishLastName { get; set; }
        public string ArabicLastName { get; set; }
        public bool IsMain { get; set; }
    }
}
