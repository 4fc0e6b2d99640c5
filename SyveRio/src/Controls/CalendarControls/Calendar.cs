namespace SyveRio.Controls.CalendarControls
{
    /// <summary>
    /// A calendar of the device; events can be added only where IsReadOnly is false.
    /// </summary>
    public class Calendar
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public bool IsReadOnly { get; set; }
    }
}
