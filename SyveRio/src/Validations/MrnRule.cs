/*
 * Validates a number string with three extension checks in a fixed order. Each of the first two
 * failures sets its own message.
 */
using Plugin.ValidationRules.Interfaces;
using SyveRio.Extensions;
using SyveRio.Resources;

namespace SyveRio.Validations;

public class MrnRule : IValidationRule<string>
{
    public string ValidationMessage { get; set; }

    public bool Check(string value)
    {
        if (!value.IsEnglishNumber())
        {
            ValidationMessage = Errors.NumberArabicNotAllowed;
            return false;
        }
        // This runs only after the first check passes, so a value failing both checks reports the
        // first check's message.
        if (value.IsSpaceLetter())
        {
            ValidationMessage = Errors.SpaceIsNotAllowed;
            return false;
        }
        // This failure sets no message, so ValidationMessage keeps whatever an earlier call left
        // there.
        if (!value.IsDigit())
        {
            return false;
        }
        return true;
    }
}
