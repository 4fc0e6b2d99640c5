/*
 * One schedule slot: id, date, time as a double and as text, duration and branch.
 */
using System;

namespace SyveRio.Shared
{
    public class ScheduleModel : BaseModel
    {
        public int Id { get; set; }
        public DateTime Date { get; set; }
        /// <summary>
        /// Time and FromTime hold the start in two forms, a double and a string, and nothing here
        /// keeps them in step.
        /// </summary>
        public double Time { get; set; }
        public string FromTime { get; set; }
        public int Duration { get; set; }
        public int BranchId { get; set; }
    }
}
