using System.Globalization;

namespace SyveRio.Coverters
{
    /// <summary>
    /// The selected option (ConverterParameter) is underlined orange, the others not.
    /// </summary>
    public class OptionToColorConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value?.ToString() == parameter?.ToString() ? Color.FromArgb("#FF8304") : Colors.Transparent;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
