using Plugin.ValidationRules.Interfaces;
using SyveRio.Resources;

namespace SyveRio.Validations;

public class NameRule : IValidationRule<string>
{
    public string ValidationMessage { get; set; }

    /// <summary>
    /// Null and any name longer than 25 characters are rejected. A name of up to 25 characters
    /// passes.
    /// </summary>
    public bool Check(string value)
    {
        if (value == null)
        {
            ValidationMessage = $"A name is required.";
            return false;
        }
        else if (value.Length > 25)
        {
            ValidationMessage = $"Name must be 25 characters maximum.";
            return false;
        }
        return true;
    }
}
