/*
 * Collects a mobile number, a national ID and an optional file number, and checks all three on the
 * device before calling the validate service. A ValidationResultModel result opens the
 * verification page and is passed on as a VerifyUser message. Any other result type leaves the
 * page as it is. A booking that came in as an AppointmentConfirm message before the check is
 * forwarded after it. The messages are sent only after the awaited navigation, because the
 * receiving view model registers in its constructor and unregisters after its first message.
 */
using CommunityToolkit.Mvvm.Messaging;
using Plugin.ValidationRules;
using Plugin.ValidationRules.Extensions;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.ValidateUserService;
using SyveRio.Shared;
using SyveRio.Validations;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Identity check before registering, recovering an account or adding a family member; on
    /// success it hands the server result to the verification-code page.
    /// </summary>
    public class ValidateViewModel : BaseViewModel
    {
        /// <summary>
        /// Set only by the first AppointmentConfirm, because the handler unregisters at once; the
        /// copy this class sends in ValidateCommand therefore never comes back to it.
        /// </summary>
        private AppointmentConfirmModel appointmentConfirm;

        public IValidateUserService validateUserService { get { return DependencyService.Get<IValidateUserService>(); } }

        public Validatable<string> Mobile { get; private set; }

        public Validatable<string> NationalId { get; private set; }

        public Validatable<string> MRN { get; private set; }

        public ValidateViewModel()
        {
            Mobile = new Validatable<string>();
            NationalId = new Validatable<string>();
            // This instance is replaced further down by a builder-made one, which applies MrnRule
            // only to non-empty text, so an empty file number passes.
            MRN = new Validatable<string>();

            Mobile.Validations.Add(new MobileRule());
            NationalId.Validations.Add(new NationalIdRule());
            // The file number is optional; it is checked only when typed.
            MRN = Validator.Build<string>().When(x => !string.IsNullOrEmpty(x)).WithRule(new MrnRule { ValidationMessage = string.Format(Errors.Invalid, Display.FileNumber) }, null);

            // A booking started on AppointmentConfirmPage travels on to the profile form.
            WeakReferenceMessenger.Default.Register<AppointmentConfirm>(this, (r, args) =>
            {
                appointmentConfirm = args.Value;
                WeakReferenceMessenger.Default.Unregister<AppointmentConfirm>(this);
            });
        }

        public ICommand ValidateMobileCommand => new Command(() => Mobile.Validate());

        public ICommand ValidateNationalIdCommand => new Command(() => NationalId.Validate());

        public ICommand ValidateMRNCommand => new Command(() => MRN.Validate());

        public bool Validate()
        {
            // All three checks run before they are combined, so every field shows its own error; a
            // chained && would stop at the first failure.
            var isValidMobile = Mobile.Validate();
            var isValidNationalId = NationalId.Validate();
            var isValidMRN = MRN.Validate();
            return isValidMobile && isValidNationalId && isValidMRN;
        }

        public ICommand ValidateCommand => new Command(async () =>
        {
            if (!Validate())
                return;

            try
            {
                var result = await validateUserService.Validate(new ValidateModel() { Mobile = Mobile.Value, NationalId = NationalId.Value, MRN = MRN.Value });

                if (result is ValidationResultModel validation)
                {
                    await Shell.Current.GoToAsync(PageNames.verifycode.ToString());

                    WeakReferenceMessenger.Default.Send(new VerifyUser(validation));
                    if (appointmentConfirm != null)
                        WeakReferenceMessenger.Default.Send(new AppointmentConfirm(appointmentConfirm));
                }
            }
            catch (HttpValidationException ex)
            {
                // Only the first server error is shown. Any other exception is swallowed, leaving
                // the user on this page.
                AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = ex.Errors[0].Error, Duration = 2500 });
            }
            catch
            {
            }
        });
    }
}
