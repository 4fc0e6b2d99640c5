using System.Globalization;

namespace SyveRio.Coverters
{
    /// <summary>
    /// A bool as one of two texts given as ConverterParameter "true text|false text".
    /// </summary>
    public class BoolToTextConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var texts = (parameter?.ToString() ?? "").Split('|');
            return value is true ? texts[0] : texts.Length > 1 ? texts[1] : "";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
