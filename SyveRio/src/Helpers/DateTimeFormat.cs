namespace SyveRio.Helpers
{
    /// <summary>
    /// What DateTimeFormatConverter shows of a date; written in XAML as an element or as
    /// {helpers:DateTimeFormat ShowDate=True,...}.
    /// </summary>
    public class DateTimeFormat : IMarkupExtension<DateTimeFormat>
    {
        public bool ShowDate { get; set; }
        public bool ShowTime { get; set; }
        public bool ShowDayName { get; set; }
        public bool ShowMonthName { get; set; }
        public bool Is24HourFormat { get; set; }

        public DateTimeFormat ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return this;
        }
    }
}
