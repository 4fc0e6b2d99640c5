using SyveRio.Validations;

namespace SyveRio.Extensions;

/// <summary>
/// Text checks used by the validation rules.
/// </summary>
public static class StringExtensions
{
    /// <summary>
    /// Non-empty text of digits of any script, so Arabic-Indic digits pass too.
    /// </summary>
    public static bool IsDigit(this string value) => !string.IsNullOrEmpty(value) && value.All(char.IsDigit);

    public static bool IsEnglishNumber(this string value) => new IsEnglishNumber<string>().Check(value);

    public static bool IsEnglishLetter(this string value) => new IsEnglishLetterRule<string>().Check(value);

    public static bool IsMobile(this string value) => new MobileRule().Check(value);

    /// <summary>
    /// True when the text holds a space.
    /// </summary>
    public static bool IsSpaceLetter(this string value) => value != null && value.Any(char.IsWhiteSpace);

    /// <summary>
    /// Ten English digits whose check digit is right: from the left, every other digit starting
    /// with the first is doubled (less 9 when over 9), and the sum of all ten ends in 0.
    /// </summary>
    public static bool IsValidID(this string value)
    {
        if (value == null || value.Length != 10 || !value.IsEnglishNumber())
            return false;

        var sum = 0;
        for (var i = 0; i < value.Length; i++)
        {
            var digit = value[i] - '0';
            if (i % 2 == 0)
            {
                digit *= 2;
                if (digit > 9)
                    digit -= 9;
            }
            sum += digit;
        }
        return sum % 10 == 0;
    }
}
