/*
 * Checks the form validation rules directly, without the app running. Each case gives an input,
 * whether Check passes it, and the ValidationMessage the rule leaves afterwards. Messages are
 * built from the Errors and Display resources inside lambdas, so they are formatted when the test
 * runs. ProfileRule is given a valid profile with one field broken in each case, and must report
 * only that field.
 */
using SyveRio.Resources;
using SyveRio.Shared;
using SyveRio.Validations;
using Xunit;

namespace SyveRio.Tests;

/// <summary>
/// The rules behind the sign-in and registration forms: each case gives the input, whether the rule
/// passes it, and the message the rule leaves for the form.
/// </summary>
public class ValidationRulesTests
{
    /// <summary>
    /// A national ID that passes every check; the profile cases reuse it as their valid value.
    /// </summary>
    const string ValidId = "1045123450";

    /// <summary>
    /// Nine digits get the length message, but eleven get the invalid-ID message, as do a wrong
    /// first digit and a last digit changed from 0 to 1.
    /// </summary>
    public static TheoryData<string, bool, Func<string>> NationalIds => new()
    {
        { null, false, () => string.Format(Errors.RequiredField, Display.NationalId) },
        // The first digit is checked before the length, so an empty value is an invalid ID.
        { "", false, () => Errors.InvalidNationalId },
        { "5045123450", false, () => Errors.InvalidNationalId },
        { "104512345", false, () => string.Format(Errors.MaximumLength, Display.NationalId, 10) },
        { "10451234a0", false, () => string.Format(Errors.NumericField, Display.NationalId, 10) },
        { "1045123451", false, () => Errors.InvalidNationalId },
        { "10451234500", false, () => Errors.InvalidNationalId },
        { ValidId, true, () => null },
    };

    [Theory]
    [MemberData(nameof(NationalIds))]
    public void NationalIdRule_checks_in_order_and_ends_with_the_check_digit(string value, bool valid, Func<string> message)
    {
        var rule = new NationalIdRule();

        Assert.Equal(valid, rule.Check(value));
        // A passing value leaves ValidationMessage null.
        Assert.Equal(message(), rule.ValidationMessage);
    }

    /// <summary>
    /// A seven-digit number fails with the mobile message, whose format argument is 8.
    /// </summary>
    public static TheoryData<string, bool, Func<string>> Mobiles => new()
    {
        { null, false, () => string.Format(Errors.RequiredField, Display.Mobile) },
        { "0512345", false, () => string.Format(Errors.MobileField, Display.Mobile, 8) },
        { "0512345678", true, () => null },
    };

    [Theory]
    [MemberData(nameof(Mobiles))]
    public void MobileRule_wants_ten_digits(string value, bool valid, Func<string> message)
    {
        var rule = new MobileRule();

        Assert.Equal(valid, rule.Check(value));
        Assert.Equal(message(), rule.ValidationMessage);
    }

    /// <summary>
    /// Arabic-Indic digits are refused with a message; an empty value fails without one.
    /// </summary>
    public static TheoryData<string, bool, Func<string>> Mrns => new()
    {
        { "١٢٣٤٥", false, () => Errors.NumberArabicNotAllowed },
        { "", false, () => null },
        { "12345", true, () => null },
    };

    [Theory]
    [MemberData(nameof(Mrns))]
    public void MrnRule_wants_english_digits(string value, bool valid, Func<string> message)
    {
        var rule = new MrnRule();

        Assert.Equal(valid, rule.Check(value));
        Assert.Equal(message(), rule.ValidationMessage);
    }

    [Theory]
    [InlineData(null, false, false)]
    [InlineData("   ", false, false)]
    [InlineData("سارة", true, false)]
    [InlineData("Sara", true, true)]
    public void Registration_name_rules_want_english_letters(string value, bool notEmpty, bool englishLetters)
    {
        // An Arabic name passes the not-empty rule but fails the English-letters rule; blanks fail
        // both.
        Assert.Equal(notEmpty, new IsNotNullOrEmptyRule<string>().Check(value));
        Assert.Equal(englishLetters, new IsEnglishLetterRule<string>().Check(value));
    }

    [Theory]
    [InlineData(null, false)]
    [InlineData("Sara Ali", true)]
    [InlineData("Sara Mohammed Abdullah Ali", false)]
    public void NameRule_takes_up_to_25_characters(string value, bool valid)
    {
        var rule = new NameRule();

        Assert.Equal(valid, rule.Check(value));
        // The message is null exactly when the name passes.
        Assert.Equal(valid, rule.ValidationMessage == null);
    }

    /// <summary>
    /// A passing address still leaves the email message set, as this data expects.
    /// </summary>
    public static TheoryData<string, bool, Func<string>> Emails => new()
    {
        { null, false, () => string.Format(Errors.RequiredField, Display.Email) },
        { "sara@example", false, () => string.Format(Errors.EmailField, Display.Email, 20) },
        { "sara@example.com", true, () => string.Format(Errors.EmailField, Display.Email, 20) },
    };

    [Theory]
    [MemberData(nameof(Emails))]
    public void EmailRule_wants_an_address(string value, bool valid, Func<string> message)
    {
        var rule = new EmailRule<string>();

        Assert.Equal(valid, rule.Check(value));
        Assert.Equal(message(), rule.ValidationMessage);
    }

    /// <summary>
    /// Five characters exceed the limit of 4; "1234" passes, yet the required-field message stays
    /// set.
    /// </summary>
    public static TheoryData<string, bool, Func<string>> ActivationCodes => new()
    {
        { null, false, () => string.Format(Errors.RequiredField, Display.ActivationCode) },
        { "12345", false, () => string.Format(Errors.MaximumLength, Display.ActivationCode, 4) },
        { "1234", true, () => string.Format(Errors.RequiredField, Display.ActivationCode) },
    };

    [Theory]
    [MemberData(nameof(ActivationCodes))]
    public void ActivationCodeRule_wants_at_most_four_characters(string value, bool valid, Func<string> message)
    {
        var rule = new ActivationCodeRule<string>();

        Assert.Equal(valid, rule.Check(value));
        Assert.Equal(message(), rule.ValidationMessage);
    }

    /// <summary>
    /// Each action breaks one field of the valid profile built in the test; the expected message
    /// belongs to that field.
    /// </summary>
    public static TheoryData<Action<ProfileModel>, Func<string>> Profiles => new()
    {
        { p => p.UserName = "", () => string.Format(Errors.RequiredField, Display.UserName) },
        { p => p.FirstName = null, () => string.Format(Errors.RequiredField, Display.FirstName) },
        { p => p.FamilyName = "", () => string.Format(Errors.RequiredField, Display.FamilyName) },
        { p => p.Email = "sara", () => string.Format(Errors.EmailField, Display.Email, 20) },
        { p => p.MobileNumber = "0512", () => string.Format(Errors.MobileField, Display.Mobile, 8) },
        { p => p.Password = "", () => string.Format(Errors.RequiredField, Display.Password) },
        { p => p.ConfirmPassword = null, () => string.Format(Errors.RequiredField, Display.ConfirmPassword) },
        { p => p.DateOfBirth = null, () => string.Format(Errors.RequiredField, Display.DateOfBirth) },
        { p => p.NationalId = "1045123451", () => string.Format(Errors.IDRequiredField, Display.NationalId) },
        { p => p.FirstName = new string('S', 26), () => string.Format(Errors.MaximumLength, 25) },
        { p => p.Password = p.ConfirmPassword = "se cret", () => Errors.SpaceIsNotAllowed },
        { p => p.FamilyName = "علي", () => Errors.NumberArabicNotAllowed },
        { p => p.ConfirmPassword = "secrets", () => string.Format(Errors.DontMatch, Display.ConfirmPassword) },
        { p => { }, () => null },
    };

    [Theory]
    [MemberData(nameof(Profiles))]
    public void ProfileRule_stops_at_the_first_wrong_field(Action<ProfileModel> change, Func<string> message)
    {
        var profile = new ProfileModel
        {
            UserName = "sara",
            FirstName = "Sara",
            FamilyName = "Ali",
            Email = "sara@example.com",
            MobileNumber = "0512345678",
            Password = "secret",
            ConfirmPassword = "secret",
            DateOfBirth = new DateTime(1990, 5, 1),
            NationalId = ValidId,
        };
        // The case's change is applied to the valid profile before the rule checks it.
        change(profile);
        var rule = new ProfileRule();

        // Check passes exactly when the case expects no message.
        Assert.Equal(message() == null, rule.Check(profile));
        Assert.Equal(message(), rule.ValidationMessage);
    }
}
