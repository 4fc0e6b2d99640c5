/*
 * Backs a profile and registration form: it holds the form's fields as validatable wrappers, fills
 * them and decides which are editable from a one-time VerifyUser message, and submits them through
 * the profile service. The constructor creates the wrappers, attaches their rules and registers
 * two one-shot message handlers, so both messages must be sent after construction to be seen.
 * VerifyUser supplies the profile, the verification outcome and the record id. AppointmentConfirm,
 * if it arrives, stores a model to forward after a family member is added. RegisterCommand
 * validates only the enabled fields, then either signs the user in (token result) or adds a family
 * member (patient result).
 */
using CommunityToolkit.Mvvm.Messaging;
using Plugin.ValidationRules;
using Plugin.ValidationRules.Extensions;
using Plugin.ValidationRules.Interfaces;
using SyveRio.Models;
using SyveRio.Services.DeviceService;
using SyveRio.Services.ProfileService;
using SyveRio.Shared;
using SyveRio.Validations;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Devices;
using SyveRio.Extensions;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Resources;
using SyveRio.Services.NavigationService;
using System;
using System.Collections.Generic;
using System.Windows.Input;
using AiForms.Dialogs;
using SyveRio.Views.Dialogs;
using SyveRio.Views;
using Microsoft.Maui.Controls;

namespace SyveRio.ViewModels
{
    public class ProfileViewModel : BaseViewModel
    {
        #region Services
        /// <summary>
        /// Resolved from DependencyService on every access rather than cached.
        /// </summary>
        private IProfileService profileService => DependencyService.Get<IProfileService>();


        #endregion

        #region local Variable
        ValidationUnit _validationUnit;

        #endregion

        #region Properties
        /// <summary>
        /// Set by the VerifyUser handler; it picks which fields are editable and is passed
        /// unchanged to profileService.Register.
        /// </summary>
        public ValidationResultType ValidationResult { get; internal set; }
        public ValidatableObject<string> NationalId { get; private set; }
        public ValidatableObject<string> UserName { get; private set; }
        public ValidatableObject<string> FirstName { get; set; }
        public ValidatableObject<string> FamilyName { get; set; }
        public ValidatableObject<string> Email { get; set; }
        public ValidatableObject<string> MobileNumber { get; set; }
        public ValidatableObject<DateTime?> DateOfBirth { get; set; }
        public ValidatableObject<string> Password { get; set; }
        public Validatable<string> ConfirmPassword { get; set; }

        /// <summary>
        /// Builds a new list from the Gender enum names on every read.
        /// </summary>
        public List<string> Genders => new List<string>(Enum.GetNames(typeof(Gender)));

        bool isFamily;
        /// <summary>
        /// True when a token already existed when VerifyUser arrived; in that case user name,
        /// email, password and confirmation are not validated.
        /// </summary>
        public bool IsFamily
        {
            get => isFamily;
            set => SetProperty(ref isFamily, value);
        }

        /// <summary>
        /// Backing field for Gender.
        /// </summary>
        public ValidatableObject<Gender?> gender;
        /// <summary>
        /// The SetProperty callback reacts to replacing the wrapper object, not to later changes of
        /// Gender.Value. With a fresh wrapper whose Value is null, the comparison is false, so
        /// IsMaleGender becomes false, and that setter's callback then writes Female into
        /// Gender.Value.
        /// </summary>
        public ValidatableObject<Gender?> Gender
        {
            get => gender;
            set
            {
                SetProperty(ref gender, value, () =>
                {
                    if (Gender.Value == Shared.Gender.Male)
                        IsMaleGender = true;
                    else
                        IsMaleGender = false;
                });
            }
        }

        bool? isMaleGender;

        /// <summary>
        /// One half of a radio-style pair over Gender.Value: true writes Male, while false or null
        /// writes Female. The early return skips rewriting when Male is already set. Neither flag
        /// updates the other flag.
        /// </summary>
        public bool? IsMaleGender
        {
            get => isMaleGender;
            set
            {
                SetProperty(ref isMaleGender, value, () =>
                {
                    if (value.GetValueOrDefault() && Gender.Value.HasValue && Gender.Value == Shared.Gender.Male)
                        return;

                    if (value.GetValueOrDefault())
                        Gender.Value = Shared.Gender.Male;
                    else
                        Gender.Value = Shared.Gender.Female;
                });
            }
        }

        bool? isFemaleGender;
        /// <summary>
        /// Mirror of IsMaleGender: true writes Female, while false or null writes Male, returning
        /// early when Female is already set.
        /// </summary>
        public bool? IsFemaleGender
        {
            get => isFemaleGender;
            set
            {
                SetProperty(ref isFemaleGender, value, () =>
                {
                    if (value.GetValueOrDefault() && Gender.Value.HasValue && Gender.Value == Shared.Gender.Female)
                        return;

                    if (value.GetValueOrDefault())
                        Gender.Value = Shared.Gender.Female;
                    else
                        Gender.Value = Shared.Gender.Male;
                });
            }
        }

        /// <summary>
        /// Set only by the AppointmentConfirm handler; read by RegisterCommand after a family
        /// member is added.
        /// </summary>
        bool goToAppointmentConfirmPage;
        AppointmentConfirmModel appointmentConfirmModel;
        /// <summary>
        /// Profile id from the VerifyUser message, sent back as ProfileModel.Id on registration.
        /// </summary>
        int? id;
        #endregion

        #region ctor
        /// <summary>
        /// Any exception during setup is swallowed, which can leave the view model without its
        /// message handlers.
        /// </summary>
        public ProfileViewModel()
        {
            try
            {

                // Wrappers must exist before AddValidations, which adds rules to each one's
                // Validations collection.
                NationalId = new ValidatableObject<string>();
                UserName = new ValidatableObject<string>();
                Email = new ValidatableObject<string>();
                FirstName = new ValidatableObject<string>();
                FamilyName = new ValidatableObject<string>();
                MobileNumber = new ValidatableObject<string>();
                Gender = new ValidatableObject<Gender?>();
                DateOfBirth = new ValidatableObject<DateTime?>();
                Password = new ValidatableObject<string>();
                // Placeholder only; AddValidations replaces it with a rule built against Password.
                ConfirmPassword = new Validatable<string>();

                AddValidations();

                // One-shot handler: it unregisters itself at the end, so a second VerifyUser
                // leaves the form unchanged.
                WeakReferenceMessenger.Default.Register<VerifyUser>(this, (r, result) =>
                {
                    // Checked at message time, not at construction, so a token saved in between
                    // counts.
                    IsFamily = !string.IsNullOrEmpty(Settings.Token);

                    // For a user without a token and without a stored user name, the national id
                    // is offered as the user name.
                    if (!IsFamily && string.IsNullOrEmpty(result.Value.Profile.UserName))
                    {
                        UserName.Value = result.Value.Profile.NationalId;
                    }

                    if (result.Value.Profile.Gender.HasValue)
                    {
                        // Example: a Female profile sets IsMaleGender to false, which writes
                        // Female. IsFemaleGender is then set to true and returns early because
                        // Female is already stored. Without a gender, Gender.Value keeps its
                        // current value.
                        IsMaleGender = result.Value.Profile.Gender.Value == Shared.Gender.Male;
                        IsFemaleGender = result.Value.Profile.Gender.Value == Shared.Gender.Female;

                    }

                    ValidationResult = result.Value.ValidatationResult;
                    id = result.Value.Profile.Id;

                    // NationalId and MobileNumber are disabled in every case. Names, date of birth
                    // and gender are editable only for NewPatient and NewMemberPatientFile.
                    // UserName is editable only for ValidPatient and NewPatient. Any other value
                    // leaves the IsEnabled flags as they were. Disabled fields are skipped by
                    // Validate.
                    switch (ValidationResult)
                    {
                        case ValidationResultType.NewMember:
                            NationalId.IsEnabled = false;
                            FirstName.IsEnabled = false;
                            FamilyName.IsEnabled = false;
                            MobileNumber.IsEnabled = false;
                            DateOfBirth.IsEnabled = false;
                            Gender.IsEnabled = false;
                            UserName.IsEnabled = false;
                            break;

                        case ValidationResultType.ValidPatient:
                            NationalId.IsEnabled = false;
                            FirstName.IsEnabled = false;
                            FamilyName.IsEnabled = false;
                            MobileNumber.IsEnabled = false;
                            DateOfBirth.IsEnabled = false;
                            Gender.IsEnabled = false;
                            UserName.IsEnabled = true;
                            break;

                        case ValidationResultType.NewPatient:
                            NationalId.IsEnabled = false;
                            FirstName.IsEnabled = true;
                            FamilyName.IsEnabled = true;
                            MobileNumber.IsEnabled = false;
                            DateOfBirth.IsEnabled = true;
                            Gender.IsEnabled = true;
                            UserName.IsEnabled = true;
                            break;
                        case ValidationResultType.ValidMemeber:
                            NationalId.IsEnabled = false;
                            FirstName.IsEnabled = false;
                            FamilyName.IsEnabled = false;
                            MobileNumber.IsEnabled = false;
                            DateOfBirth.IsEnabled = false;
                            Gender.IsEnabled = false;
                            UserName.IsEnabled = false;
                            break;
                        case ValidationResultType.ValidUser:
                            NationalId.IsEnabled = false;
                            FirstName.IsEnabled = false;
                            FamilyName.IsEnabled = false;
                            MobileNumber.IsEnabled = false;
                            DateOfBirth.IsEnabled = false;
                            Gender.IsEnabled = false;
                            UserName.IsEnabled = false;
                            break;
                        case ValidationResultType.NewMemberPatientFile:
                            NationalId.IsEnabled = false;
                            FirstName.IsEnabled = true;
                            FamilyName.IsEnabled = true;
                            MobileNumber.IsEnabled = false;
                            DateOfBirth.IsEnabled = true;
                            Gender.IsEnabled = true;
                            UserName.IsEnabled = false;
                            break;
                    }


                    // Filled after the switch, so the values appear whether or not the field is
                    // editable. An empty user name leaves UserName as set above.
                    FirstName.Value = result.Value.Profile.FirstName;
                    FamilyName.Value = result.Value.Profile.FamilyName;
                    NationalId.Value = result.Value.Profile.NationalId;
                    MobileNumber.Value = result.Value.Profile.MobileNumber;
                    DateOfBirth.Value = result.Value.Profile.DateOfBirth;
                    if (!string.IsNullOrEmpty(result.Value.Profile.UserName))
                        UserName.Value = result.Value.Profile.UserName;

                    // Removes only this instance's VerifyUser registration.
                    WeakReferenceMessenger.Default.Unregister<VerifyUser>(this);
                });


                // Also one-shot: it records the model for RegisterCommand and then unregisters.
                WeakReferenceMessenger.Default.Register<AppointmentConfirm>(this, (r, args) =>
                {
                    goToAppointmentConfirmPage = true;
                    appointmentConfirmModel = args.Value;
                    WeakReferenceMessenger.Default.Unregister<AppointmentConfirm>(this);
                });


            }
            catch (Exception)
            {
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Attaches the per-field rules that each wrapper's Validate call runs. Email and
        /// MobileNumber use format rules and do not require a value.
        /// </summary>
        private void AddValidations()
        {
            NationalId.Validations.Add(new NationalIdRule());
            FirstName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = string.Format(Errors.RequiredField, Display.FirstName) });
            FirstName.Validations.Add(new IsEnglishLetterRule<string> { ValidationMessage = string.Format(Errors.CharacterArbaicNotAllowed) });
            UserName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = string.Format(Errors.RequiredField, Display.UserName) });
            UserName.Validations.Add(new IsEnglishLetterRule<string> { ValidationMessage = string.Format(Errors.CharacterArbaicNotAllowed) });
            FamilyName.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = string.Format(Errors.RequiredField, Display.FamilyName) });
            FamilyName.Validations.Add(new IsEnglishLetterRule<string> { ValidationMessage = string.Format(Errors.CharacterArbaicNotAllowed) });
            Email.Validations.Add(new Plugin.ValidationRules.Rules.EmailRule());
            DateOfBirth.Validations.Add(new IsNotNullOrEmptyRule<DateTime?> { ValidationMessage = string.Format(Errors.RequiredField, Display.DateOfBirth) });
            Gender.Validations.Add(new IsNotNullOrEmptyRule<Gender?> { ValidationMessage = string.Format(Errors.RequiredField, Display.DateOfBirth) });
            MobileNumber.Validations.Add(new MobileRule());
            Password.Validations.Add(new IsNotNullOrEmptyRule<string> { ValidationMessage = string.Format(Errors.RequiredField, Display.Password) });
            // The condition and the comparison read Password.Value when validation runs, not when
            // the rule is built. Example: Password "abc" with confirmation "abd" fails with the
            // DontMatch message. An empty Password makes When false, so the confirmation passes.
            ConfirmPassword = Validator.Build<string>().When(_ => !string.IsNullOrEmpty(Password.Value)).Must(x => x == Password.Value, string.Format(Errors.DontMatch, Display.ConfirmPassword));
        }

        /// <summary>
        /// Reads the isFamily field directly, so family members skip user name checks even when
        /// UserName is enabled.
        /// </summary>
        private bool ValidateUserName()
        {
            if (isFamily)
                return true;

            if (UserName.IsEnabled)
            {
                var r = UserName.Value.IsEnglishLetter();
                return UserName.Validate();
            }
            return true;
        }

        private bool ValidateFirstName()
        {
            if (FirstName.IsEnabled)
                return FirstName.Validate();
            return true;
        }

        private bool ValidateFamilyName()
        {
            if (FamilyName.IsEnabled)
                return FamilyName.Validate();
            return true;
        }

        private bool ValidateNationalId()
        {
            if (NationalId.IsEnabled)
                return NationalId.Validate();
            return true;
        }

        /// <summary>
        /// The rule runs only when no gender is chosen; any chosen value returns true without
        /// calling Validate.
        /// </summary>
        private bool ValidateGender()
        {
            if (Gender.IsEnabled)
            {
                if (!Gender.Value.HasValue)
                    return Gender.Validate();
            }
            return true;
        }

        /// <summary>
        /// A null date or the default DateTime counts as missing and runs the required rule; any
        /// other date returns true without running it.
        /// </summary>
        private bool ValidateDateOfBirth()
        {
            if (DateOfBirth.IsEnabled)
            {
                if (DateOfBirth.Value == null || DateOfBirth.Value.Value == new DateTime())
                    return DateOfBirth.Validate();
            }
            return true;

        }

        private bool ValidateMobileNumber()
        {
            if (MobileNumber.IsEnabled)
                return MobileNumber.Validate();

            return true;
        }

        /// <summary>
        /// Email is skipped for family members; for others an empty Email is checked only by
        /// EmailRule.
        /// </summary>
        private bool ValidateEmail()
        {
            if (isFamily)
                return true;

            if (Email.IsEnabled)
                return Email.Validate();
            return true;
        }

        private bool ValidatePassword()
        {
            if (isFamily)
                return true;

            if (Password.IsEnabled)
                return Password.Validate();
            return true;
        }


        /// <summary>
        /// Gated on Password.IsEnabled rather than on ConfirmPassword's own state.
        /// </summary>
        private bool ValidateConfirmPassword()
        {
            if (isFamily)
                return true;

            if (Password.IsEnabled)
                return ConfirmPassword.Validate();

            return true;
        }



        /// <summary>
        /// Every check runs before the results are combined, so each field gets its own validation
        /// state even when an earlier one fails.
        /// </summary>
        public bool Validate()
        {
            bool isValidUserName = ValidateUserName();
            bool isValidNationalId = ValidateNationalId();
            bool isValidFirstName = ValidateFirstName();
            bool isValidFamilyName = ValidateFamilyName();
            bool isValidMobileNumber = ValidateMobileNumber();
            bool isValidEmail = ValidateEmail();
            bool isValidGender = ValidateGender();
            bool isValidDateOfBirth = ValidateDateOfBirth();
            bool isValidPassword = ValidatePassword();
            bool isValidConfirmPassword = ValidateConfirmPassword();

            return isValidUserName
                   && isValidNationalId
                   && isValidFirstName
                   && isValidDateOfBirth
                   && isValidFamilyName
                   && isValidMobileNumber
                   && isValidEmail
                   && isValidGender
                   && isValidPassword
                   && isValidConfirmPassword;
        }

        #endregion

        #region Commands
        /// <summary>
        /// A new Command is created on each read. It sets IsMaleGender to false only while it is
        /// still null, and that setter then writes Female into Gender.Value.
        /// </summary>
        public ICommand FemaleGenderCheckedCommand => new Command(() =>
        {
            try
            {
                if (!IsMaleGender.HasValue)
                {
                    IsMaleGender = false;
                }
            }
            catch
            {
                return;
            }
        });

        /// <summary>
        /// A new Command is created on each read. Nothing is sent unless Validate passes. IsBusy
        /// changes are posted to the main thread because the service call is awaited off the UI
        /// flow.
        /// </summary>
        public ICommand RegisterCommand => new Command(async () =>
        {
            try
            {
                if (Validate())
                {
                    try
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = true;
                        });

                        // ValidationResult is passed alongside the model so the service can handle
                        // the submission according to the verification outcome.
                        var result = await profileService.Register(new ProfileModel()
                        {
                            Id = id,
                            FirstName = FirstName.Value,
                            FamilyName = FamilyName.Value,
                            UserName = UserName.Value,
                            MobileNumber = MobileNumber.Value,
                            Email = Email.Value,
                            Gender = Gender.Value,
                            DateOfBirth = DateOfBirth.Value,
                            NationalId = NationalId.Value,
                            Password = Password.Value,
                            ConfirmPassword = ConfirmPassword.Value
                        }, ValidationResult);

                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });

                        // The result type chooses the path: a TokenModel signs the user in, and a
                        // PatientModel adds a family member. Any other result only clears IsBusy.
                        if (result is TokenModel token)
                        {
                            Settings.TokenModel = token;

                            // The token is copied for biometric login only when that setting is
                            // on.
                            if (Settings.Biometric)
                                Settings.BioMetricToken = token;

                            // Device registration is posted to the main thread and not awaited, so
                            // page refresh continues without waiting for it.
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                var deviceService = new DeviceAPIService();
                                await deviceService.AddDevice(Settings.DeviceToken, Settings.OldDeviceToken, DeviceInfo.Platform.ToString().ToLower());
                            });


                            navigationService.RefreshPages();
                        }
                        else if (result is PatientModel family)
                        {
                            try
                            {
                                // The list is read, extended and written back through the Settings
                                // setter, so the new member is stored.
                                var familyList = Settings.FamilyList;
                                familyList.Add(family);
                                Settings.FamilyList = familyList;

                                // When an appointment confirmation was pending, history is cleared
                                // and the stored model is sent after navigation begins. Otherwise
                                // the pages are refreshed.
                                if (goToAppointmentConfirmPage)
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        IsBusy = false;
                                    });
                                    navigationService.NavigateTo(typeof(AppointmentConfirmPage), HistoryBehavior.ClearHistory);
                                    WeakReferenceMessenger.Default.Send(new AppointmentConfirm(appointmentConfirmModel));
                                }
                                else
                                {
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        IsBusy = false;
                                    });
                                    navigationService.RefreshPages();
                                }

                                // Shown after either branch; an exception in this block skips it
                                // and only clears IsBusy.
                                Toast.Instance.Show<ToastPage>(new { Message = Display.SuccessfullyAddFamily });

                            }
                            catch (Exception)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                });
                            }
                        }


                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                    catch (HttpValidationException error)
                    {
                        // Only the first server validation error is shown.
                        Toast.Instance.Show<ToastPage>(new { Message = error.Errors[0].Error, Duration = 1500 });
                    }
                    catch (Exception ex)
                    {
                        Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 1500 });
                    }
                    finally
                    {
                        // Runs after success or failure, so IsBusy is always cleared once the
                        // request ends.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                }
            }
            catch (Exception)
            {
            }
        });


        #endregion
    }
}
