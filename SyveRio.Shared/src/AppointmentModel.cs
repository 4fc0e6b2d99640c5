/*
 * Describes a booked appointment for display and actions: doctor, patient, specialty, branch and
 * location details, its date and time, and flags that allow or block cancel, check-in and virtual
 * meeting.
 */
using System;

namespace SyveRio.Shared
{
    public class AppointmentModel : BaseVisitModel
    {
        public int Id { get; set; }
        public string Doctor { get; set; }
        public int SpecialtyId { get; set; }
        public int DoctorId { get; set; }
        public string DoctorGender { get; set; }
        public int PatientId { get; set; }
        public int BranchId { get; set; }
        public BranchModel Branch { get; set; }
        public string Patient { get; set; }
        public string Specialty { get; set; }
        public string ImageUrl { get; set; }
        public string Location { get; set; }
        public string Map { get; set; }
        public string Position { get; set; }
        /// <summary>
        /// Date and Time are two separate DateTime values, and nothing in this class ties one to
        /// the other.
        /// </summary>
        public DateTime Date { get; set; }
        public DateTime Time { get; set; }
        /// <summary>
        /// These three flags arrive as set by whoever filled the model; this class computes none of
        /// them.
        /// </summary>
        public bool AllowCancel { get; set; }
        public bool AllowCheckIn { get; set; }
        public bool AllowVirtualMeeting { get; set; }
        public string Group { get; set; }
        public int? CaseVisitId { get; set; }
    }
}
