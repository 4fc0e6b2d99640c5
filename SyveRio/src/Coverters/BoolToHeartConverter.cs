using System.Globalization;
using SyveRio.Helpers;

namespace SyveRio.Coverters
{
    /// <summary>
    /// A favourite (true) as the filled heart of the "buttons" font, else the empty one.
    /// </summary>
    public class BoolToHeartConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? Icons.HeartFill : Icons.Heart;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
