/*
 * Visit categories and a visit record that extends BaseVisitModel with doctor, patient, service,
 * date, image, branch and an optional numeric type.
 */
namespace SyveRio.Shared
{
    /// <summary>
    /// Values jump from 16 to 20, so 17 to 19 name no member; keep the numbers as written when
    /// adding entries.
    /// </summary>
    [Flags]
    public enum VisitType
    {
        Appointments = 1,
        Visit = 2,
        Laboratory = 3,
        DischargeSummary = 4,
        Emergency = 5,
        Radiology = 6,
        Prescriptions = 7,
        Approvals = 8,
        Medications = 9,
        OtherReports = 10,
        Pharmacy = 11,
        Vaccines = 12,
        SickLeave = 13,
        MyBalance = 14,
        UpdateInsurance = 15,
        LabCharts = 16,
        MonitorVital = 20,
        HealthEducation = 21,
        VisionMeasurement = 22,
        Admission = 23,
        Billing = 24,
        MedicalHistory = 25,
        referFriend = 26,
        HealthSurvey = 27,
        Tools = 28

    }
    public class VisitModel : BaseVisitModel
    {
        public string VisitId { get; set; }
        public int DoctorId { get; set; }
        public string? DoctorName { get; set; }
        public string? Service { get; set; }
        public int PatientId { get; set; }
        public string? Patient { get; set; }
        public DateTime VisitDate { get; set; }
        public string? ImageURL { get; set; }
        public string? Branch { get; set; }
        /// <summary>
        /// This is a nullable int rather than a VisitType, so any number or null can be stored
        /// here.
        /// </summary>
        public int? Type { get; set; }
        public string? DoctorGender { get; set; }
    }
}
