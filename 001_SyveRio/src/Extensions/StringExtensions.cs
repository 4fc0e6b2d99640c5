using System.Text.RegularExpressions;

namespace SyveRio.Extensions
{
    /// <summary>
    /// Character checks the validation rules make on typed text; null or empty text passes none.
    /// </summary>
    public static class StringExtensions
    {
        const string ArabicLetters = "[\u0600-\u06FF\u0750-\u077F\uFB50-\uFDFF\uFE70-\uFEFF]";

        /// <summary>
        /// Every character is a digit, Arabic-Indic digits included.
        /// </summary>
        public static bool IsDigit(this string value)
        {
            return !string.IsNullOrEmpty(value) && value.All(char.IsDigit);
        }

        /// <summary>
        /// No Arabic-Indic digit in the text.
        /// </summary>
        public static bool IsEnglishNumber(this string value)
        {
            return !string.IsNullOrEmpty(value) && !Regex.IsMatch(value, "[\u0660-\u0669\u06F0-\u06F9]");
        }

        /// <summary>
        /// The text holds a space.
        /// </summary>
        public static bool IsSpaceLetter(this string value)
        {
            return !string.IsNullOrEmpty(value) && value.Any(char.IsWhiteSpace);
        }

        /// <summary>
        /// No Arabic character in the text.
        /// </summary>
        public static bool IsEnglishLetter(this string value)
        {
            return !string.IsNullOrEmpty(value) && !Regex.IsMatch(value, ArabicLetters);
        }

        /// <summary>
        /// Ten digits, as MobileRule takes them.
        /// </summary>
        public static bool IsMobile(this string value)
        {
            return !string.IsNullOrEmpty(value) && Regex.IsMatch(value, "^[0-9]{10}$");
        }

        /// <summary>
        /// A ten digit national id whose check digit is right: digits in even places are doubled
        /// (the two digits of the result added), the rest added as they are; the sum ends in 0.
        /// </summary>
        public static bool IsValidID(this string value)
        {
            if (string.IsNullOrEmpty(value) || !Regex.IsMatch(value, "^[0-9]{10}$"))
                return false;

            var sum = 0;
            for (var i = 0; i < value.Length; i++)
            {
                var digit = value[i] - '0';
                if (i % 2 == 0)
                {
                    digit *= 2;
                    digit = digit / 10 + digit % 10;
                }
                sum += digit;
            }
            return sum % 10 == 0;
        }
    }
}
