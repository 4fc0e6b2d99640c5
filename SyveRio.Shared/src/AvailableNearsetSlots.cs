/*
 * Describes one open appointment slot with a doctor: the schedule id, the slot's date, start and
 * end times, its duration and the doctor's display details.
 */
using System;
namespace SyveRio.Shared
{
    public class AvailableNearsetSlots : BaseVisitModel
    {
        public int DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string DoctorGender { get; set; }
        public int Schedule { get; set; }
        /// <summary>
        /// ScheduleDate, ScheduleTime and ScheduleEndTime are independent DateTime values, so a
        /// slot's day and clock times come from different properties.
        /// </summary>
        public DateTime ScheduleDate { get; set; }
        public DateTime ScheduleTime { get; set; }
        public DateTime ScheduleEndTime { get; set; }
        public int Duration { get; set; }
        public int SELLEZOUnit { get; set; }
        public string ImageUrl { get; set; }
        public string Flag { get; set; }
        public string Position { get; set; }
        public string Specialty { get; set; }
    }
}
