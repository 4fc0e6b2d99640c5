/*
 * Carries the data a client sends to book an appointment: branch, schedule, patient, the chosen
 * slot and time, duration, language and type.
 */
using System;

namespace SyveRio.Shared
{
    public class AddAppointmentModel
    {
        public int BranchId { get; set; }
        public int ScheduleId { get; set; }
        public int PatientId { get; set; }
        public double Slot { get; set; }
        public DateTime Schedule { get; set; }
        public int Duration { get; set; }
        public LanguageType language { get; set; }
        public int Type { get; set; }
        /// <summary>
        /// Reason, Source and NeedHelp are nullable, so a request can leave them out, and receivers
        /// should not assume a value.
        /// </summary>
        public int? Reason { get; set; }
        public int? Source { get; set; }
        public byte? NeedHelp { get; set; }
    }
}
