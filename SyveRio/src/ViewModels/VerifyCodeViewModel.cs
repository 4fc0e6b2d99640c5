/*
 * Waits for one of two messages that bring the expected SMS code and the mobile number, and counts
 * down 60 seconds before offering a resend. Verification compares the typed code with the stored
 * one on the device. If a ValidationResultTwo arrived, a match stores the token, registers the
 * device in the background and replaces the main page. If only VerifyUser arrived, a match opens
 * the profile form and passes that result, along with any booking, on to it. A resend replaces the
 * stored code and restarts the countdown.
 */
using CommunityToolkit.Mvvm.Messaging;
using Plugin.ValidationRules;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.DeviceService;
using SyveRio.Services.ValidateUserService;
using SyveRio.Shared;
using SyveRio.Validations;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Checks the SMS code against the one the identity check returned. After sign-in by mobile and
    /// ID (ValidationResultTwo) a match signs the user in; after the identity check (VerifyUser) it
    /// opens the profile form.
    /// </summary>
    public class VerifyCodeViewModel : BaseViewModel
    {
        private const int Seconds = 60;

        private int countSeconds;

        private bool showResendSMS;

        /// <summary>
        /// The expected code: the typed one is compared with it on the device, and a successful
        /// resend replaces it with the server's new one.
        /// </summary>
        private string code;

        /// <summary>
        /// Comes from whichever message arrived, and is what ResendSMS sends to; it is null if
        /// neither has arrived.
        /// </summary>
        private string mobile;

        private ValidationResultModel validationResult;

        private ValidationResultModel2 validationResultTwo;

        private AppointmentConfirmModel appointmentConfirm;

        public IValidateUserService validateUserService { get { return DependencyService.Get<IValidateUserService>(); } }

        public Validatable<string> PinCode { get; private set; }

        /// <summary>
        /// Seconds left before the code can be sent again.
        /// </summary>
        public int CountSeconds
        {
            get { return countSeconds; }
            set { SetProperty(ref countSeconds, value); }
        }

        /// <summary>
        /// True while counting down; the Resend button shows when it is false.
        /// </summary>
        public bool ShowResendSMS
        {
            get { return showResendSMS; }
            set { SetProperty(ref showResendSMS, value); }
        }

        public VerifyCodeViewModel()
        {
            PinCode = new Validatable<string>();
            PinCode.Validations.Add(new ActivationCodeRule<string>());

            WeakReferenceMessenger.Default.Register<VerifyUser>(this, (r, m) =>
            {
                validationResult = m.Value;
                code = m.Value.Code;
                mobile = m.Value.Profile.MobileNumber;
                WeakReferenceMessenger.Default.Unregister<VerifyUser>(this);
            });

            WeakReferenceMessenger.Default.Register<ValidationResultTwo>(this, (r, m) =>
            {
                validationResultTwo = m.Value;
                code = m.Value.Code;
                mobile = m.Value.Token.Mobile;
                WeakReferenceMessenger.Default.Unregister<ValidationResultTwo>(this);
            });

            WeakReferenceMessenger.Default.Register<AppointmentConfirm>(this, (r, m) =>
            {
                appointmentConfirm = m.Value;
                WeakReferenceMessenger.Default.Unregister<AppointmentConfirm>(this);
            });

            // The countdown starts when the view model is built, not when a message arrives.
            CountDown();
        }

        /// <summary>
        /// Async void, so the caller continues at the first await. The count shows 60, then 59 and
        /// so on, one step per second; after about 60 seconds it reaches 0 and ShowResendSMS turns
        /// false.
        /// </summary>
        async void CountDown()
        {
            ShowResendSMS = true;
            // The bound property itself is the loop counter, so each step raises a change for the
            // view.
            for (CountSeconds = Seconds; CountSeconds > 0; CountSeconds--)
                await Task.Delay(1000);
            ShowResendSMS = false;
        }

        public ICommand ResendSMSCommand => new Command(async () =>
        {
            try
            {
                code = await validateUserService.ResendSMS(mobile);
                // The countdown restarts only after a successful resend; on failure Resend stays
                // offered.
                CountDown();
            }
            catch (HttpValidationException ex)
            {
                AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = ex.Errors[0].Error, Duration = 2500 });
            }
            catch
            {
            }
        });

        public ICommand VerifyPinCodeCommand => new Command(async () =>
        {
            if (!PinCode.Validate())
                return;

            // An exact, case-sensitive string match against the stored code.
            if (PinCode.Value != code)
            {
                AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = string.Format(Errors.Invalid, Display.ActivationCode), Duration = 2500 });
                return;
            }

            // Checked first, so if both messages arrived, the sign-in path wins.
            if (validationResultTwo != null)
            {
                Settings.TokenModel = validationResultTwo.Token;

                if (Settings.Biometric)
                    Settings.BioMetricToken = validationResultTwo.Token;

                // Not awaited: the page switches at once, and only a true result clears
                // OldDeviceToken; a false result leaves it set.
                _ = Task.Run(async () =>
                {
                    var result = await new DeviceAPIService().AddDevice(Settings.DeviceToken, Settings.OldDeviceToken, DeviceInfo.Platform.ToString().ToLower());
                    if (result)
                        Settings.OldDeviceToken = "";
                });

                Application.Current.MainPage = new AppShell();
            }
            else if (validationResult != null)
            {
                // The messages go out after the awaited navigation, in the same order
                // ValidateCommand uses.
                await Shell.Current.GoToAsync(PageNames.profile.ToString());

                WeakReferenceMessenger.Default.Send(new VerifyUser(validationResult));
                if (appointmentConfirm != null)
                    WeakReferenceMessenger.Default.Send(new AppointmentConfirm(appointmentConfirm));
            }
        });
    }
}
