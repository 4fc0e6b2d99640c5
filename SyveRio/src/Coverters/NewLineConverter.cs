using System.Globalization;

namespace SyveRio.Coverters
{
    /// <summary>
    /// Line breaks sent as "\\n" text shown as new lines.
    /// </summary>
    public class NewLineConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString()?.Replace("\\n", Environment.NewLine);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
