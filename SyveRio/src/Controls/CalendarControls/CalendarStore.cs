// Stand-in for the phone's calendar: the device has one writable calendar, kept with its events
// as calendar.json in the app's data folder, where the phone stand-in can show them.
using Newtonsoft.Json;

namespace SyveRio.Controls.CalendarControls
{
    /// <summary>
    /// Reads and writes the device's calendar events.
    /// </summary>
    public class CalendarStore : ICalendarStore
    {
        /// <summary>
        /// Shared instance for callers that use the interface; CreateEvent and GetEvents are
        /// static, so they are reached through the class and not through this instance.
        /// </summary>
        public static ICalendarStore Default { get; } = new CalendarStore();

        /// <summary>
        /// The only calendar GetCalendars returns and the only id CreateEvent accepts.
        /// </summary>
        static readonly Calendar DeviceCalendar = new Calendar { Id = "1", Name = "Calendar", IsReadOnly = false };

        /// <summary>
        /// Worked out on each access, so every read and write goes to the same file in the app data
        /// folder.
        /// </summary>
        static string FilePath => Path.Combine(FileSystem.AppDataDirectory, "calendar.json");

        public Task<IEnumerable<Calendar>> GetCalendars()
        {
            return Task.FromResult<IEnumerable<Calendar>>(new[] { DeviceCalendar });
        }

        public Task DeleteEvent(string eventId)
        {
            // Loads every event, drops all with this id and writes the whole list back; an unknown
            // id still writes the file, creating it with an empty list if it was missing.
            var events = Read();
            events.RemoveAll(x => x.Id == eventId);
            Write(events);
            return Task.CompletedTask;
        }

        /// <summary>
        /// Adds the event and returns its id.
        /// </summary>
        public static Task<string> CreateEvent(string calendarId, string title, string description, string location, DateTime startDate, DateTime endDate)
        {
            // Checked before the file is read, so a wrong id throws and leaves the stored events
            // untouched.
            if (calendarId != DeviceCalendar.Id)
                throw new ArgumentException($"No calendar {calendarId}");

            // Each event gets a new GUID string as its id, which is what DeleteEvent later matches
            // on.
            var calendarEvent = new CalendarEvent
            {
                Id = Guid.NewGuid().ToString(),
                CalendarId = calendarId,
                Title = title,
                Description = description,
                Location = location,
                StartDate = startDate,
                EndDate = endDate
            };
            var events = Read();
            events.Add(calendarEvent);
            Write(events);
            return Task.FromResult(calendarEvent.Id);
        }

        public static Task<IEnumerable<CalendarEvent>> GetEvents(string calendarId)
        {
            // Loads all events and filters them in memory; ToList materialises the matches before
            // they are returned.
            return Task.FromResult<IEnumerable<CalendarEvent>>(Read().Where(x => x.CalendarId == calendarId).ToList());
        }

        static List<CalendarEvent> Read()
        {
            // A missing file counts as no events; only Write creates the file.
            return File.Exists(FilePath)
                ? JsonConvert.DeserializeObject<List<CalendarEvent>>(File.ReadAllText(FilePath))
                : new List<CalendarEvent>();
        }

        static void Write(List<CalendarEvent> events)
        {
            // Replaces the file's whole contents with the full list each time.
            File.WriteAllText(FilePath, JsonConvert.SerializeObject(events, Formatting.Indented));
        }
    }
}
