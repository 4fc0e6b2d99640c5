/*
 * One sick leave record from a visit: visit, doctor and patient, service, branch, status and
 * submission flags, and the leave period.
 */
using System;

namespace SyveRio.Shared
{
    public class SickLeaveModel : BaseVisitModel
    {
        public string VisitId { get; set; }
        public string DoctorName { get; set; }
        public string DoctorGender { get; set; }
        public string Service { get; set; }
        public int PatientId { get; set; }
        public string Patient { get; set; }
        public DateTime VisitDate { get; set; }
        public int? Status { get; set; }
        public byte? Submitted { get; set; }
        public string Branch { get; set; }
        public int? Type { get; set; }
        /// <summary>
        /// FromDate, Days and ToDate are stored separately, and nothing in this class keeps them
        /// consistent.
        /// </summary>
        public DateTime FromDate { get; set; }
        public short Days { get; set; }
        public DateTime ToDate { get; set; }
    }
}
