using SyveRio.Helpers;
using SyveRio.Shared;

namespace SyveRio.Models
{
    /// <summary>
    /// A visit as the lists show it. VisitType is the kind it was browsed under, for the detail
    /// page.
    /// </summary>
    public class VisitModel : Shared.VisitModel
    {
        public VisitType VisitType { get; set; }

        /// <summary>
        /// Falls back to the gender image only when ImageURL is null. Example:
        /// "{ImagesBaseUrl}/Documents/Doctors/{DoctorGender}.jpg".
        /// </summary>
        public string DoctorImageUrl
        {
            get
            {
                return ImageURL == null ? Settings.ImagesBaseUrl + "/Documents/Doctors/" + DoctorGender + ".jpg" : ImageURL;
            }
        }
    }
}
