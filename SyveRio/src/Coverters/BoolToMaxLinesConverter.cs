using System.Globalization;

namespace SyveRio.Coverters
{
    /// <summary>
    /// An expanded text (true) shows all its lines, a folded one ConverterParameter lines (2 when none).
    /// </summary>
    public class BoolToMaxLinesConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is true ? int.MaxValue : int.TryParse(parameter?.ToString(), out var lines) ? lines : 2;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
