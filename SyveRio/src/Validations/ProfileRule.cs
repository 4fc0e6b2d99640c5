/*
 * Defines validation rules for the profile form and for vital sign entries, plus a validatable
 * wrapper that adds an enabled flag. ProfileRule checks the fields in a fixed order and stops at
 * the first failure, leaving one localized message in ValidationMessage for the caller to show.
 * VitalSignsRule accepts only non-empty values that pass the digit and English-numeral checks.
 */
using SyveRio.Extensions;
using System;
using System.Text.RegularExpressions;

namespace SyveRio.Validations
{
    public class ProfileRule : Plugin.ValidationRules.Interfaces.IValidationRule<Shared.ProfileModel>
    {
        public string ValidationMessage { get; set; }

        /// <summary>
        /// Order matters here. The presence checks run first, so the later length, space, letter
        /// and match checks can read UserName, FirstName, FamilyName, Password and ConfirmPassword
        /// without null checks.
        /// </summary>
        public bool Check(Shared.ProfileModel value)
        {
            Regex regex = new Regex(@"^([\w\.\-]+)@([\w\-]+)((\.(\w){2,3})+)$");
            Match match = regex.Match(value.Email ?? string.Empty);

            if (value == null)
                throw new Exception();

            if (string.IsNullOrEmpty(value.UserName))
            {
                ValidationMessage = string.Format(Resources.Errors.RequiredField, Resources.Display.UserName);
                return false;
            }

            if (string.IsNullOrEmpty(value.FirstName))
            {
                ValidationMessage = string.Format(Resources.Errors.RequiredField, Resources.Display.FirstName);
                return false;
            }

            if (string.IsNullOrEmpty(value.FamilyName))
            {
                ValidationMessage = string.Format(Resources.Errors.RequiredField, Resources.Display.FamilyName);
                return false;
            }

            if (string.IsNullOrEmpty(value.Email) || !match.Success)
            {
                ValidationMessage = string.Format(Resources.Errors.EmailField, Resources.Display.Email, 20);
                return false;
            }

            if (string.IsNullOrEmpty(value.MobileNumber) || !value.MobileNumber.IsMobile())
            {
                ValidationMessage = string.Format(Resources.Errors.MobileField, Resources.Display.Mobile, 8);
                return false;
            }

            if (string.IsNullOrEmpty(value.Password))
            {
                ValidationMessage = string.Format(Resources.Errors.RequiredField, Resources.Display.Password);
                return false;
            }

            if (string.IsNullOrEmpty(value.ConfirmPassword))
            {
                ValidationMessage = string.Format(Resources.Errors.RequiredField, Resources.Display.ConfirmPassword);
                return false;
            }

            // A DateOfBirth left at DateTime.MinValue counts as not entered.
            if (string.IsNullOrEmpty(value.DateOfBirth.ToString()) || value.DateOfBirth == DateTime.MinValue)
            {
                ValidationMessage = string.Format(Resources.Errors.RequiredField, Resources.Display.DateOfBirth);
                return false;
            }

            // There is no separate presence check for NationalId, so an empty id is judged only by
            // the IsValidID extension.
            if (!value.NationalId.IsValidID())
            {
                ValidationMessage = string.Format(Resources.Errors.IDRequiredField, Resources.Display.NationalId);
                return false;
            }
            // All five text fields share one 25-character limit. A 26-character first name fails
            // here with the same message as any other field that is too long.
            if (value.UserName.Length > 25 ||
                 value.FirstName.Length > 25 ||
                 value.FamilyName.Length > 25 ||
                 value.Password.Length > 25 ||
                 value.ConfirmPassword.Length > 25)
            {
                ValidationMessage = string.Format(Resources.Errors.MaximumLength, 25);
                return false;
            }

            // If IsSpaceLetter flags any one of the five fields, the whole profile is rejected
            // with a single message.
            if (value.UserName.IsSpaceLetter() || value.FirstName.IsSpaceLetter() || value.FamilyName.IsSpaceLetter() || value.Password.IsSpaceLetter() || value.ConfirmPassword.IsSpaceLetter())
            {
                ValidationMessage = string.Format(Resources.Errors.SpaceIsNotAllowed);
                return false;
            }

            // The password fields are left out here, so only the three name fields must pass
            // IsEnglishLetter.
            if (!value.UserName.IsEnglishLetter() || !value.FirstName.IsEnglishLetter() || !value.FamilyName.IsEnglishLetter())
            {
                ValidationMessage = string.Format(Resources.Errors.NumberArabicNotAllowed);
                return false;
            }

            // Equals is an ordinal, case-sensitive comparison, so Secret1 and secret1 do not
            // match.
            if (!value.Password.Equals(value.ConfirmPassword))
            {
                ValidationMessage = string.Format(Resources.Errors.DontMatch, Resources.Display.ConfirmPassword);
                return false;
            }

            return true;
        }

    }

    /// <summary>
    /// Adds an IsEnabled flag to the plugin's Validatable&lt;T&gt;, defaulting to true. Its setter
    /// goes through the base class's SetProperty.
    /// </summary>
    public class ValidatableObject<T> : Plugin.ValidationRules.Validatable<T>
    {
        public bool _isEnabled = true;
        public bool IsEnabled
        {
            get
            {
                return _isEnabled;
            }
            set
            {
                SetProperty(ref _isEnabled, value);
            }
        }
    }

    public class VitalSignsRule : Plugin.ValidationRules.Interfaces.IValidationRule<string>
    {
        /// <summary>
        /// The default message is the required-field text, which is the message an empty value
        /// reports.
        /// </summary>
        public string ValidationMessage { get; set; } = string.Format(Resources.Errors.RequiredField, Resources.Display.Value, 20);

        public bool Check(string value)
        {
            if (string.IsNullOrEmpty(value))
                return false;

            string number = value.ToString();

            // Digits are checked first, then English numerals. Each failure sets its own message
            // and returns at once.
            if (!number.IsDigit())
            {
                ValidationMessage = string.Format(Resources.Errors.NumericField, Resources.Display.Value, 10);
                return false;
            }

            if (!number.IsEnglishNumber())
            {
                ValidationMessage = string.Format(Resources.Errors.NumberEnglishOnly, Resources.Display.Value, 10);
                return false;
            }

            return true;
        }

    }
}
