using System;

namespace SyveRio.Shared
{
    /// <summary>
    /// One duty period of a doctor at a branch, from ScheduleFrom to ScheduleTo.
    /// </summary>
    public class DoctorDuty
    {
        public int BranchId { get; set; }
        public DateTime ScheduleFrom { get; set; }
        public DateTime ScheduleTo { get; set; }
    }
}
