// Stand-in for Plugin.ValidationRules (Rules.EmailRule): passes text that is one e-mail address.
using System.Net.Mail;
using Plugin.ValidationRules.Interfaces;

namespace Plugin.ValidationRules.Rules;

public class EmailRule : IValidationRule<string>
{
    public string ValidationMessage { get; set; } = "Invalid e-mail address.";

    public bool Check(string value) =>
        MailAddress.TryCreate(value, out var address) && address.Address == value;
}
