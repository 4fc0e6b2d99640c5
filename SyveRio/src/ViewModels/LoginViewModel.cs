/*
 * Backs the login page: it validates user name and password, calls the login service, stores the
 * returned token and family list in Settings, registers the device in the background, then routes
 * the user onward. Three self-unregistering messenger handlers in the constructor record where to
 * go after login: a page type with an appointment, a page type with pending messages, or a shell
 * route. LoginCommand's finally block checks these in that order and otherwise installs a new
 * AppShell. Biometric login either reuses the stored BioMetricToken or sends the user to mobile/ID
 * login with BioMetric(1).
 */
using CommunityToolkit.Mvvm.Messaging;
using Plugin.ValidationRules;
using Plugin.ValidationRules.Extensions;
using Plugin.ValidationRules.Interfaces;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.DeviceService;
using SyveRio.Services.LoginService;
using SyveRio.Shared;
using SyveRio.Validations;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {
        private bool availableBiometric;

        private string name;

        /// <summary>
        /// Set from a NavigationArgs dictionary: "navigate_back" holds the page Type and an
        /// optional "messages" entry holds messages to resend after login.
        /// </summary>
        private Dictionary<string, object> _navigationArgs;

        /// <summary>
        /// Shell route from a ShellNavigateBack message, used only when neither the appointment
        /// route nor the navigation-args route applies.
        /// </summary>
        private PageNames? shellNavigate;

        private Type navigateBack;

        private AppointmentConfirmModel selectedAppointment;

        /// <summary>
        /// Both services are resolved once, when the view model is constructed.
        /// </summary>
        private readonly ILoginService loginService = DependencyService.Get<ILoginService>();
        private readonly IDeviceService deviceService = DependencyService.Get<IDeviceService>();

        #region Properties
        public Validatable<string> UserName { get; private set; }

        public Validatable<string> Password { get; set; }

        public bool AvailableBiometric
        {
            get { return availableBiometric; }
            set { SetProperty(ref availableBiometric, value); }
        }

        public AppointmentConfirmModel SelectedAppointment
        {
            get { return selectedAppointment; }
            set { SetProperty(ref selectedAppointment, value); }
        }

        public Type NavigateBack
        {
            get { return navigateBack; }
            set { SetProperty(ref navigateBack, value); }
        }

        #endregion

        public LoginViewModel()
        {
            try
            {
                UserName = new Validatable<string>();
                Password = new Validatable<string>();

                AddValidations();

                // Supplies both the page to return to and the appointment that is resent to that
                // page after login.
                WeakReferenceMessenger.Default.Register<Messages.Navigation>(this, (r, args) =>
                {
                    NavigateBack = args.Value.NavigateBack;
                    SelectedAppointment = args.Value.AppointmentConfirm;

                    WeakReferenceMessenger.Default.Unregister<NavigationArgs>(this);
                });

                // A guest sent here from a locked page: the page to open after login, and the
                // messages (by type name) that page waits for.
                WeakReferenceMessenger.Default.Register<NavigationArgs>(this, (r, args) =>
                {
                    // Payloads that are not a Dictionary<string, object> are ignored. The indexer
                    // below throws if "navigate_back" is missing, and a non-Type value leaves
                    // NavigateBack null, which turns this route off in LoginCommand.
                    if (args.Value is Dictionary<string, object> navigationArgs)
                    {
                        _navigationArgs = navigationArgs;
                        NavigateBack = navigationArgs["navigate_back"] as Type;
                    }
                    WeakReferenceMessenger.Default.Unregister<NavigationArgs>(this);
                });

                WeakReferenceMessenger.Default.Register<ShellNavigateBack>(this, (r, m) =>
                {
                    // The route is stored and the handler removed on the main thread, not on the
                    // sender's thread.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        shellNavigate = m.Value;
                        WeakReferenceMessenger.Default.Unregister<ShellNavigateBack>(this);
                    });
                });

            }
            catch (Exception ex)
            {

            }
        }

        public ICommand BackButtonCommand => new Command(() =>
        {
            Shell.Current.FlyoutIsPresented = true;
        });

        public string Name
        {
            get { return name; }
            set { SetProperty(ref name, value); }
        }


        private void AddValidations()
        {
            UserName.Validations.Add(new IsNotNullOrEmptyRule<string>
            {
                ValidationMessage = string.Format(Errors.RequiredField, Display.UserName)
            });

            // Replaces the Validatable created in the constructor with one built by
            // Validator.Build, so the required-field rule is attached to the new instance.
            Password = Validator.Build<string>()
                          .IsRequired(string.Format(Errors.RequiredField, Display.Password));
        }


        private bool ValidateUserNameCommand()
        {
            return UserName.Validate();
        }

        private bool ValidatePasswordCommand()
        {
            return Password.Validate();
        }


        public bool Validate()
        {
            // Both checks run before combining so that each field shows its own message.
            var isValidUserName = ValidateUserNameCommand();
            var isValidPassword = ValidatePasswordCommand();

            return isValidUserName && isValidPassword;
        }

        public ICommand OnAppearingCommand => new Command(async () =>
        {
            try
            {
                Name = Settings.UserName;
                // Passing true allows alternative authentication in the availability check.
                // AvailableBiometric is only ever set to true here and is never reset.
                var isAvailable = await Plugin.Fingerprint.CrossFingerprint.Current.IsAvailableAsync(true);

                if (isAvailable)
                {
                    AvailableBiometric = true;
                }

            }
            catch
            {

            }
        });

        /// <summary>
        /// Opens the same "validate" route as RegisterCommand.
        /// </summary>
        public ICommand ValidateCommand => new Command(async () =>
        {
           await Shell.Current.GoToAsync("validate");
        });


        public ICommand LoginByMobileAndIdCommand => new Command(async () =>
        {
            await Shell.Current.GoToAsync(PageNames.loginbymobileandid.ToString());
        });


        public ICommand LoginCommand => new Command(async () =>
        {
            var isValid = Validate();

            if (isValid)
            {
                try
                {
                    // IsBusy is set through the main thread because UI-bound properties change
                    // here.
                    Device.BeginInvokeOnMainThread(() =>
                   {
                       IsBusy = true;
                   });

                    var result = await loginService.Login(new UserModel { UserName = UserName.Value, Password = Password.Value });


                    // A null result stores a null token and, through ?., a null family list.
                    Settings.TokenModel = result;
                    // The family comes with the token, so a page opened right after login has it.
                    Settings.FamilyList = result?.Patients;

                    // Device registration is fire-and-forget: the login flow does not wait for it,
                    // and its exceptions are not observed.
                    _ = Task.Run(async () =>
                    {
                        // Registration is skipped only when the user name contains exactly one
                        // "/". For "ab/cd", Split gives 2 parts and the condition is false; "abc"
                        // and "a/b/c" both register.
                        if (!UserName.Value.Contains("/") || !(UserName.Value.Split("/").Length == 2))
                        {
                            var result = await deviceService.AddDevice(Settings.DeviceToken, Settings.OldDeviceToken, DeviceInfo.Platform.ToString().ToLower());

                            if (result)
                            {
                                // The old device token is cleared only after the service reports
                                // success, so a failed attempt keeps it for the next call.
                                Settings.OldDeviceToken = "";
                            }
                        }
                    });
                }
                catch (HttpValidationException ex)
                {
                    // Only the first validation error is shown, for 2500 ms.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                    var error = ex.Errors[0];
                    AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = error.Error, Duration = 2500 });
                }
                catch (HttpRequestException ex)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }
                finally
                {
                    // The finally block runs after success or a caught failure, so routing depends
                    // only on Settings.IsLoggedIn and not on which path was taken.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });

                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        if (Settings.IsLoggedIn)
                        {
                            try
                            {
                                // The appointment route wins over the navigation-args route, and
                                // both need NavigateBack. A shell route is used only when neither
                                // applies.
                                if (SelectedAppointment != null && NavigateBack != null)
                                {
                                    var type = NavigateBack;

                                    // Pages are refreshed before navigating with ClearHistory to
                                    // the page recorded before login.
                                    navigationService.RefreshPages();

                                    navigationService.NavigateTo(type, HistoryBehavior.ClearHistory);

                                    // A new model copying the five fields is sent after
                                    // NavigateTo, so the appointment follows the navigation
                                    // request.
                                    WeakReferenceMessenger.Default.Send(new AppointmentConfirm(new AppointmentConfirmModel
                                    {
                                        Doctor = SelectedAppointment.Doctor,
                                        SelectedSlot = SelectedAppointment.SelectedSlot,
                                        BranchId = SelectedAppointment.BranchId,
                                        AppointmentId = SelectedAppointment.AppointmentId,
                                        IsCancel = SelectedAppointment.IsCancel,
                                    }));
                                }
                                else if (_navigationArgs != null && NavigateBack != null)
                                {
                                    navigationService.RefreshPages();
                                    navigationService.NavigateTo(NavigateBack, HistoryBehavior.ClearHistory);

                                    // Pending messages are resent only when the "messages" entry
                                    // exists and is a Dictionary<string, object>.
                                    if (_navigationArgs.TryGetValue("messages", out var messages) && messages is Dictionary<string, object> pending)
                                        SendMessages(pending);
                                }
                                else if(shellNavigate != null)
                                {
                                    // A new AppShell is installed first so that Shell.Current
                                    // refers to it. The nullable enum's ToString gives the member
                                    // name as the route.
                                    Application.Current.MainPage = new AppShell();
                                    await Shell.Current.GoToAsync(shellNavigate.ToString());
                                }
                                else
                                {
                                    Application.Current.MainPage = new AppShell();
                                }
                            }
                            catch (Exception ex)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                });
                            }
                        }
                    });
                    
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    
                }
            }
        });

        /// <summary>
        /// Sends again, after login, the messages a locked page was to receive; each is stored
        /// under its message type's name.
        /// </summary>
        private void SendMessages(Dictionary<string, object> messages)
        {
            // Keys are message type names taken with nameof; unknown keys are skipped. A value of
            // the wrong type throws InvalidCastException, and SelectBranch needs a boxed int
            // exactly.
            foreach (var message in messages)
            {
                switch (message.Key)
                {
                    case nameof(SelectBranch):
                        WeakReferenceMessenger.Default.Send(new SelectBranch((int)message.Value));
                        break;
                    case nameof(BookAppointment):
                        WeakReferenceMessenger.Default.Send(new BookAppointment((Models.DoctorModel)message.Value));
                        break;
                    case nameof(Appointments):
                        WeakReferenceMessenger.Default.Send(new Appointments((List<AppointmentModel>)message.Value));
                        break;
                    case nameof(BrowseVisitType):
                        // The stored value is itself a dictionary whose "VisitType" entry is the
                        // payload.
                        WeakReferenceMessenger.Default.Send(new BrowseVisitType(((Dictionary<string, VisitType>)message.Value)["VisitType"]));
                        break;
                }
            }
        }

        public ICommand RegisterCommand => new Command(async () =>
        {
            await Shell.Current.GoToAsync("validate");
        });

        public async Task<bool> PerformBiometricLoginAsync()
        {
            // Returns false without prompting when the device reports no usable authentication.
            var isAvailable = await Plugin.Fingerprint.CrossFingerprint.Current.IsAvailableAsync(true);

            if (!isAvailable)
            {
                return false;
            }

            // AllowAlternativeAuthentication lets the user fall back to device credentials instead
            // of biometrics.
            var request = new Plugin.Fingerprint.Abstractions.AuthenticationRequestConfiguration(SyveRio.Resources.Display.Login, SyveRio.Resources.Display.Accessyouraccount)
            {
                AllowAlternativeAuthentication = true
            };

            var result = await Plugin.Fingerprint.CrossFingerprint.Current.AuthenticateAsync(request);

            return result.Authenticated;
        }


        public ICommand BiometricLogin => new Command(async () =>
        {
            try
            {
                var result = await PerformBiometricLoginAsync();

                if (result)
                {
                    Settings.Biometric = true;

                    // With no stored biometric token, the user is sent to mobile/ID login.
                    // BioMetric(1) tells that view model to set Settings.Biometric after
                    // validating.
                    if (Settings.BioMetricToken == null)
                    {
                        navigationService.GoToAsync(PageNames.loginbymobileandid.ToString());
                        
                        WeakReferenceMessenger.Default.Send(new BioMetric(1));
                    }
                    else
                    {
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = true;
                        });

                        // The stored biometric token becomes the active token without any call to
                        // the login service. Pages are then refreshed.
                        Settings.TokenModel = Settings.BioMetricToken;

                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                        
                        navigationService.RefreshPages();
                    }
                }
                else
                {
                    // A failed authentication and an exception (527) show the same failure toast.
                    AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = SyveRio.Resources.Display.FailureNotAuthenticated, Duration = 2500 });
                }
            }
            catch
            {
                AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = SyveRio.Resources.Display.FailureNotAuthenticated, Duration = 2500 });
            }
        });
    }
}
