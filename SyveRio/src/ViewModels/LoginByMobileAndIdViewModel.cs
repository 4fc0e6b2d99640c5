/*
 * Collects a mobile number and national ID, validates both, and sends them to the user-validation
 * service. A successful ValidationResultModel2 result updates login-mode flags in Settings, gets
 * the entered values written onto it, opens the verify-code page and is then sent on as a
 * ValidationResultTwo message. The first BioMetric message after construction sets BioMetricId,
 * and a value of 1 also turns on Settings.Biometric once validation succeeds. Service errors are
 * shown as a toast.
 */
using CommunityToolkit.Mvvm.Messaging;
using Plugin.ValidationRules;
using Plugin.ValidationRules.Interfaces;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Resources;
using SyveRio.Services.ValidateUserService;
using SyveRio.Shared;
using SyveRio.Validations;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    public class LoginByMobileAndIdViewModel : BaseViewModel
    {
        private int bioMetricId;

        /// <summary>
        /// Resolved from DependencyService on every read rather than cached in a field.
        /// </summary>
        public IValidateUserService validateUserService { get { return DependencyService.Get<IValidateUserService>(); } }


        public int BioMetricId
        {
            get { return bioMetricId; }
            set { SetProperty(ref bioMetricId, value); }
        }


        public Validatable<string> Mobile { get; private set; }

        public Validatable<string> NationalId { get; set; }

        public Validatable<string> ActivationCode { get; set; }

        public LoginByMobileAndIdViewModel()
        {
            try
            {
                Mobile = new Validatable<string>();
                NationalId = new Validatable<string>();
                ActivationCode = new Validatable<string>();

                AddValidations();

                // The handler unregisters itself, so only the first BioMetric message after
                // construction changes BioMetricId. LoginViewModel's BiometricLogin sends
                // BioMetric(1) when no biometric token is stored yet.
                WeakReferenceMessenger.Default.Register<BioMetric>(this, (r, input) =>
                {
                    BioMetricId = input.Value;

                    WeakReferenceMessenger.Default.Unregister<BioMetric>(this);

                });
            }
            catch (Exception ex)
            {

            }
        }

        private void AddValidations()
        {
            NationalId.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = string.Format(Errors.RequiredField, Display.NationalId)
            });

            NationalId.Validations.Add(new NationalIdRule());

            Mobile.Validations.Add(new MobileRule());
        }

        private bool ValidateMobileCommand()
        {
            return Mobile.Validate();
        }

        private bool ValidateNationalIdCommand()
        {
            return NationalId.Validate();
        }

        private bool ValidateActivationCodeCommand()
        {
            return ActivationCode.Validate();
        }

        public bool Validate()
        {
            // Both fields are validated before combining, so both show their messages; writing
            // Mobile.Validate() && NationalId.Validate() would skip the national ID check once the
            // mobile check fails.
            var isValidMobile = ValidateMobileCommand();
            var isValidNationalId = ValidateNationalIdCommand();
            return isValidMobile && isValidNationalId;
        }

        public bool Verify()
        {
            return ValidateActivationCodeCommand();
        }

        public ICommand ValidateCommand => new Command(async () =>
        {
            var isValid = Validate();

            if (isValid)
            {
                try
                {
                    var result = await validateUserService.Validate2(new ValidateModel() { Mobile = Mobile.Value, NationalId = NationalId.Value });

                    // Any result that is neither ValidationResultModel2 nor ErrorModel is ignored
                    // without feedback.
                    if (result is ValidationResultModel2 validation)
                    {
                        Settings.UserNameAndPassword = false;

                        if (BioMetricId == 1)
                        {
                            Settings.Biometric = true;
                        }

                        validation.NationalId = NationalId.Value;

                        validation.Token.Mobile = Mobile.Value;

                        // The message is sent only after navigation is awaited;
                        // WeakReferenceMessenger does not store messages, so a recipient that
                        // registers later would never get it.
                        await Shell.Current.GoToAsync(PageNames.verifycode.ToString());

                        WeakReferenceMessenger.Default.Send(new ValidationResultTwo(validation));
                    }
                    else if (result is ErrorModel error)
                    {
                        AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = error.Error });
                    }
                }
                catch (HttpValidationException ex)
                {
                    // Only the first validation error is shown.
                    var error = ex.Errors[0];
                    AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = error.Error });
                }
                catch
                {
                }
            }
        });
    }
}
