/*
 * Validates a mobile number against a fixed pattern and records a message for each kind of
 * failure.
 */
using Plugin.ValidationRules.Interfaces;
using SyveRio.Resources;
using System.Text.RegularExpressions;

namespace SyveRio.Validations;

public class MobileRule : IValidationRule<string>
{
    /// <summary>
    /// The pattern must match the whole input. It ends in exactly ten characters 0–9, with an
    /// optional group allowed in front of them.
    /// </summary>
    private string mobileRegix = "^(\\05)?[0-9]{10}$";
    private int MaxLength = 8;
    public string ValidationMessage { get; set; }

    public bool Check(string value)
    {
        // Null is reported as a missing value, separately from a value in the wrong format.
        if (value == null)
        {
            ValidationMessage = string.Format(Errors.RequiredField, Display.Mobile);
            return false;
        }

        // The Regex is built again on every call to Check.
        var regex = new Regex(mobileRegix);
        var match = regex.Match(value);

        if (!match.Success)
        {
            ValidationMessage = string.Format(Errors.MobileField, Display.Mobile, MaxLength);
            return false;
        }

        return true;
    }
}
