/*
 * Turns a bound string into an image embedded in this converter's own assembly, looked up by its
 * resource id; anything that is not a non-empty string gives null, and converting back throws.
 */
using System.Globalization;

namespace SyveRio.Coverters
{
    /// <summary>
    /// An image embedded in the app, by its resource id.
    /// </summary>
    public class EmbeddedToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string id && !string.IsNullOrEmpty(id) ? ImageSource.FromResource(id, typeof(EmbeddedToImageSourceConverter).Assembly) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
