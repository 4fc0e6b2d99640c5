using System;
using SyveRio.Shared;

namespace SyveRio.Models
{
    /// <summary>
    /// One free slot of a doctor in the nearest appointments list. Id is the schedule id and Time
    /// the minutes after midnight.
    /// </summary>
    public class NearestAppointments
    {
        public int Id { get; set; }
        public int DoctorId { get; set; }
        public string DoctorName { get; set; }
        public string Position { get; set; }
        public string Specialty { get; set; }
        public string Flag { get; set; }
        public string ImageURL { get; set; }
        public string FromTime { get; set; }
        public int BranchId { get; set; }
        public DateTime Date { get; set; }
        public int Duration { get; set; }
        public double Time { get; set; }

        public BranchModel Branch => new BranchModel(BranchId);
    }
}
