/*
 * Checks an email string against a pattern and, when it fails, sets ValidationMessage to either a
 * required-field or a format message.
 */
using Plugin.ValidationRules.Interfaces;
using SyveRio.Resources;
using System.Text.RegularExpressions;

namespace SyveRio.Validations;

public class EmailRule<T> : IValidationRule<string>
{
    private string emailRegix = "^([\\w\\.\\-]+)@([\\w\\-]+)((\\.(\\w){2,3})+)$";
    /// <summary>
    /// This value only fills the message placeholder.
    /// </summary>
    private int MaxLength = 20;
    public string ValidationMessage { get; set; } = string.Format(Errors.EmailField, Display.Email, 20);

    public bool Check(string value)
    {
        // Only null gets the required message; an empty string reaches the pattern and gets the
        // format message.
        if (value == null)
        {
            ValidationMessage = string.Format(Errors.RequiredField, Display.Email);
            return false;
        }

        var regex = new Regex(emailRegix);

        var match = regex.Match(value);

        if (!match.Success)
        {
            ValidationMessage = string.Format(Errors.EmailField, Display.Email, MaxLength);
        }

        return match.Success;
    }
}
