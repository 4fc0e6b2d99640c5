/*
 * Validates a national ID string by first digit, minimum length, digits only and a final IsValidID
 * check, stopping at the first failure. Each failure writes a message.
 */
using Plugin.ValidationRules.Interfaces;
using SyveRio.Extensions;
using SyveRio.Resources;

namespace SyveRio.Validations;

public class NationalIdRule : IValidationRule<string>
{
    public string ValidationMessage { get; set; }

    public bool Check(string value)
    {
        if (value == null)
        {
            ValidationMessage = string.Format(Errors.RequiredField, Display.NationalId);
            return false;
        }
        // The first character is tested before the length, so "5" is reported as an invalid ID
        // rather than as too short.
        if (!value.StartsWith("1") && !value.StartsWith("2") && !value.StartsWith("3") && !value.StartsWith("4"))
        {
            ValidationMessage = string.Format(Errors.InvalidNationalId);
            return false;
        }
        // Only a minimum of ten characters is enforced here, so an eleven-character value goes on
        // to the next checks.
        if (value.Length < 10)
        {
            ValidationMessage = string.Format(Errors.MaximumLength, Display.NationalId, 10);
            return false;
        }
        if (!value.IsDigit())
        {
            ValidationMessage = string.Format(Errors.NumericField, Display.NationalId, 10);
            return false;
        }
        // The ID reaches this check only after the earlier checks pass. "1234567890", for example,
        // passes the first-digit, length and digit checks and is then decided by IsValidID.
        if (!value.IsValidID())
        {
            ValidationMessage = Errors.InvalidNationalId;
            return false;
        }

        return true;
    }
}
