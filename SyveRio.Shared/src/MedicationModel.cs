/*
 * One medication entry from a visit: visit id, doctor and patient, visit date, type, medicine,
 * branch and prescription.
 */
using System;
namespace SyveRio.Shared
{
    public class MedicationModel : BaseVisitModel
    {
        public string VisitId { get; set; }
        public int DoctorId { get; set; }
        public int PatientId { get; set; }
        public string Doctor { get; set; }
        public string ImageURL { get; set; }
        public string DoctorGender { get; set; }
        public string Patient { get; set; }
        public DateTime VisitDate { get; set; }
        /// <summary>
        /// Nullable, so a record may have no type at all.
        /// </summary>
        public int? Type { get; set; }
        public string Medicine { get; set; }
        public string Branch { get; set; }
        public string Prescription { get; set; }
    }
}
