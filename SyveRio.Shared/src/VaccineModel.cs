/*
 * Vaccine schedule entry with ids, names and availability; the day and time window are nullable,
 * so null means unset.
 */
namespace SyveRio.Shared
{
    public class VaccineModel
    {
        public int ScheduleId { get; set; }
        public int VaccineId { get; set; }
        public string? Schedule { get; set; }
        public string? Vaccine { get; set; }

        public bool Available { get; set; }

        public int? DayId { get; set; }
        public DateTime? FromTime { get; set; }
        public DateTime? ToTime { get; set; }
    }
}
