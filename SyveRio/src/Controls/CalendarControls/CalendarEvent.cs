namespace SyveRio.Controls.CalendarControls
{
    /// <summary>
    /// An event in one of the device's calendars.
    /// </summary>
    public class CalendarEvent
    {
        public string Id { get; set; }
        public string CalendarId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Location { get; set; }
        public DateTime StartDate { get; set; }
        public DateTime EndDate { get; set; }
    }
}
