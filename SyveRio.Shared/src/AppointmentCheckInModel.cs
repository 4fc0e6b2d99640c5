/*
 * Identifies the appointment to check in; SourcePayment is 2 unless the sender sets another value.
 */
namespace SyveRio.Shared
{
    public class AppointmentCheckInModel
    {
        public int AppointmentId { get; set; }
        public int SourcePayment { get; set; } = 2;
    }
}
