namespace SyveRio.Controls.CalendarControls
{
    /// <summary>
    /// The device's calendars and the events in them.
    /// </summary>
    public interface ICalendarStore
    {
        Task<IEnumerable<Calendar>> GetCalendars();
        Task DeleteEvent(string eventId);
    }
}
