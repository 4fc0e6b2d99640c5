/*
 * Passes only when the value's ToString() is one or more ASCII letters A–Z or a–z. Null, the empty
 * string, digits, spaces and accented or non-Latin letters all fail, and ValidationMessage is
 * never set here.
 */
using Plugin.ValidationRules.Interfaces;
using SyveRio.Resources;
using System.Text.RegularExpressions;

namespace SyveRio.Validations;

public class IsEnglishLetterRule<T> : IValidationRule<T>
{
    public string ValidationMessage { get; set; }

    public bool Check(T value)
    {
        var check = value?.ToString();
        if (value != null)
        {
            if (!Regex.IsMatch(check, @"^[A-Za-z]+$"))
            {
                return false;
            }
            return Regex.IsMatch(check, @"^[A-Za-z]+$");
        }
        return false;
    }
}
