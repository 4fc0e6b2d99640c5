using System.Globalization;
using SyveRio.Resources;
using SyveRio.Shared;

namespace SyveRio.Helpers
{
    /// <summary>
    /// Small helpers the view models and pages call on cultures, lists and visit types.
    /// </summary>
    public static class HelperExtensions
    {
        public static CultureInfo ToArabic(this CultureInfo culture)
        {
            return new CultureInfo("ar-EG");
        }

        public static CultureInfo ToEnglish(this CultureInfo culture)
        {
            return new CultureInfo("en-US");
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// The visit type's display text, under the type's name; the name itself when there is none.
        /// </summary>
        public static string ToResource(this VisitType visitType)
        {
            return Display.ResourceManager.GetString(visitType.ToString(), Display.Culture) ?? visitType.ToString();
        }
    }
}
