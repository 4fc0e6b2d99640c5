/*
 * Both directions return true for anything that is not boolean true, null and non-bool values
 * included, so the converter also works in two-way bindings.
 */
using System.Globalization;

namespace SyveRio.Coverters
{
    /// <summary>
    /// The opposite of a bool.
    /// </summary>
    public class InverseBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is not true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is not true;
        }
    }
}
