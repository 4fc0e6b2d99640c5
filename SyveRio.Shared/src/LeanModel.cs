/*
 * Models the response of an identity lookup: a validity flag, the person's data on success, and
 * error details otherwise.
 */
using System;

namespace SyveRio.Shared
{
    public class LeanModel

    {
        /// <summary>
        /// Creates an empty Info so data is never null on a new instance, while errors stays null
        /// until assigned.
        /// </summary>
        public LeanModel()
        {
            data = new Info();
        }
        /// <summary>
        /// Property names are lower camel case, matching JSON keys exactly without a naming policy.
        /// </summary>
        public bool isValid { get; set; }
        public Info data { get; set; }
        public LeanErrors errors { get; set; }
    }

    /// <summary>
    /// Identity and demographic details of one person: id type and number, birth data, English and
    /// Arabic name parts, gender, nationality, occupation, marital and patient status, user name
    /// and patient id.
    /// </summary>
    public class Info
    {
        public int id { get; set; }
        public string clientIdentifierId { get; set; }
        public string idType { get; set; }
        public string idNumber { get; set; }
        /// <summary>
        /// dateOfBirth and age are strings, so they must be parsed before any date or number
        /// arithmetic.
        /// </summary>
        public string dateOfBirth { get; set; }
        public string age { get; set; }
        public string placeOfBirth { get; set; }
        public string firstNameEn { get; set; }
        public string secondNameEn { get; set; }
        public string thirdNameEn { get; set; }
        public string healthId { get; set; }
        public string firstNameAr { get; set; }
        public string secondNameAr { get; set; }
        public string thirdNameAr { get; set; }
        public string lastNameAr { get; set; }
        public string gender { get; set; }
        public string nationality { get; set; }
        public string nationalityCode { get; set; }
        public string occupation { get; set; }
        public string maritalStatusCode { get; set; }
        public string patientStatus { get; set; }
        public string userName { get; set; }
        public int patientId { get; set; }
    }

    /// <summary>
    /// Error record returned with a failed lookup: id, the id number asked about, a date, the user
    /// name, and integer content and application type codes.
    /// </summary>
    public class LeanErrors
    {
        public int id { get; set; }
        public string idNumber { get; set; }
        public DateTime date { get; set; }
        public string userName { get; set; }
        public int content { get; set; }
        public int applicationType { get; set; }

    }
}
