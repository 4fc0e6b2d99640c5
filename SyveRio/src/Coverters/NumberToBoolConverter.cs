using System.Globalization;

namespace SyveRio.Coverters
{
    /// <summary>
    /// True for a number above zero.
    /// </summary>
    public class NumberToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null gives false, and zero or a negative number gives false; a value that cannot
            // convert to double throws.
            return value is not null && System.Convert.ToDouble(value) > 0;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
