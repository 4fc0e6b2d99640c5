/*
 * Describes a doctor for listing and selection: ids, names in two languages, specialty, image,
 * sort and rate values, favorite and selected state, and duty periods and branch ids.
 */
using System.Collections.Generic;

namespace SyveRio.Shared
{
    public class DoctorModel : BaseModel, ISearchable
    {

        /// <summary>
        /// Starts Schedules and Branches as empty lists so callers can add to them without a null
        /// check, unless a later assignment sets them to null.
        /// </summary>
        public DoctorModel()
        {
            Schedules = new List<DoctorDuty>();
            Branches = new List<int>();
        }
        public int Id { get; set; }
        public int SpecialtyId { get; set; }
        public string Name { get; set; }
        public string OtherLangName { get; set; }
        public string ImageUrl { get; set; }
        public string Position { get; set; }
        public string Specialty { get; set; }
        public string OtherLangSpecialty { get; set; }
        public string Flag { get; set; }
        public int Sort { get; set; }
        public int Rate { get; set; }
        /// <summary>
        /// Protected backing field, so derived classes can change the favorite state without going
        /// through the IsFavorite setter.
        /// </summary>
        protected bool isFavorite;
        public bool IsFavorite
        {
            get
            {
                return isFavorite;
            }
            set
            {
                isFavorite = value;
            }
        }
        public List<DoctorDuty> Schedules { get; set; }
        public List<int> Branches { get; set; }
        public bool IsSelected { get; set; }
        public string DoctorGender { get; set; }
        /// <summary>
        /// Returns Name, so any code that turns a doctor into text shows its name; this is null
        /// when Name is unset.
        /// </summary>
        public override string ToString()
        {
            return Name;
        }
    }
}
