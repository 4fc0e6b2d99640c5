namespace SyveRio.Shared
{
    /// <summary>
    /// Status reply for an appointment action, with a message and an optional meeting link.
    /// </summary>
    public class AppointmentStatusModel : BaseModel
    {
        public string Message { get; set; }
        public string VirtuaURL { get; set; }
    }
}
