/*
 * Validates an activation code string: null fails with a required-field message and more than four
 * characters fails with a maximum-length message. Anything else passes, including the empty
 * string.
 */
using Plugin.ValidationRules.Interfaces;
using SyveRio.Resources;

namespace SyveRio.Validations;

public class ActivationCodeRule<T> : IValidationRule<string>
{
    public string ValidationMessage { get; set; } = string.Format(Errors.RequiredField, Display.ActivationCode);
    public bool Check(string value)
    {
        if (value == null)
        {
            ValidationMessage = string.Format(Errors.RequiredField, Display.ActivationCode);
            return false;
        }
        // Only an upper bound is checked, so "1234" passes and "12345" fails.
        if (value.Length > 4)
        {
            ValidationMessage = string.Format(Errors.MaximumLength, Display.ActivationCode, 4);
            return false;
        }
        return true;
    }
}
