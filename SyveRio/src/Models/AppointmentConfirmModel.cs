namespace SyveRio.Models
{
    /// <summary>
    /// The booking to confirm: doctor, chosen slot and branch; with IsCancel, AppointmentId is
    /// the appointment it replaces.
    /// </summary>
    public class AppointmentConfirmModel
    {
        public DoctorModel Doctor { get; set; }
        public ScheduleSlotItem SelectedSlot { get; set; }
        public int BranchId { get; set; }
        public int AppointmentId { get; set; }
        public bool? IsCancel { get; set; }
    }
}
