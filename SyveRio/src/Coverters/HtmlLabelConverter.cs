/*
 * Strips everything between angle brackets first and only then decodes entities, so "&lt;b&gt;"
 * survives as visible "<b>" text. Values that are not strings pass through unchanged.
 */
using System.Globalization;

namespace SyveRio.Coverters
{
    /// <summary>
    /// HTML shown as plain text: tags dropped, entities decoded.
    /// </summary>
    public class HtmlLabelConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string html ? System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(html, "<[^>]*>", "")) : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
