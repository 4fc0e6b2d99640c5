/*
 * Builds the flyout menu for the app shell and holds the signed-in user's details shown there. The
 * constructor copies the login flag, user name and MRN from Settings, then fills Items with menu
 * entries whose CommandParameter is a PageNames route string. Each entry runs NavigateCommand.
 * NavigateCommand sends the user to login when a route needs a token and none is stored; otherwise
 * it navigates through Shell and closes the flyout. LogOutCommand clears stored credentials and
 * replaces the main page with a new AppShell, and LoginCommand goes to the login route.
 */
using System;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SyveRio.Controls;
using SyveRio.Helpers;
using SyveRio.Resources;

namespace SyveRio.ViewModels
{
    public class AppShellViewModel : BaseViewModel
    {
        private bool isLoggedIn;
        private string userName;
        private string mrn;
        private System.Collections.ObjectModel.ObservableCollection<MenuItem> items;

        /// <summary>
        /// Replacing the collection raises PropertyChanged; adding or removing entries is reported
        /// only through the collection's own change events.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<MenuItem> Items
        {
            get => items;
            set => SetProperty(ref items, value);
        }

        public AppShellViewModel()
        {
            // If reading Settings or building the menu throws, the exception is dropped and any
            // property not yet set keeps its default, so Items can stay null.
            try
            {
                // These are read once here; a later change in Settings reaches these properties
                // only if something assigns them again.
                IsLoggedIn = Settings.IsLoggedIn;
                UserName = Settings.UserName;
                MRN = Settings.MRN;

                // Each entry reads NavigateCommand, which builds a new Command on every get, so
                // every item holds its own instance with the same behaviour. The parameter is the
                // enum member's name, which NavigateCommand compares against its protected routes.
                Items = [
                    new CustomMenuItem
                    {
                            Text = Display.ChangeUserName,
                            Command = NavigateCommand, 
                            CommandParameter = PageNames.changeusername.ToString(),
                            IconImageSource = "\ue922"
                        },
                    new CustomMenuItem
                    {
                            Text = Display.ChangePassword,
                            Command = NavigateCommand,
                            CommandParameter = PageNames.changepassword.ToString(),
                            IconImageSource = "\ue922"
                        },
                    new CustomMenuItem
                    {
                            Text = Display.MyFamily,
                            Command = NavigateCommand,
                            CommandParameter = PageNames.myfamily.ToString(),
                            IconImageSource = "\ue90f"
                        },
                    new CustomMenuItem
                    {
                            Text = Display.Notifications,
                            Command = NavigateCommand,
                            CommandParameter = PageNames.notification.ToString(),
                            IconImageSource = "\ue93a"
                        },
                    new CustomMenuItem
                    {
                            Text = Display.SuggestionAndComplaints,
                            Command = NavigateCommand,
                            CommandParameter = PageNames.complaints.ToString(),
                            IconImageSource = "\ue92a"
                        },
                    new CustomMenuItem
                    {
                            Text = Display.PaymentCards,
                            Command = NavigateCommand,
                            CommandParameter = PageNames.paymentcards.ToString(),
                            IconImageSource = "\ue921"
                        },
                    new CustomMenuItem
                    {
                            Text = Display.PaymentTransactionsHistory,
                            Command = NavigateCommand,
                            CommandParameter = PageNames.paymenthistorypage.ToString(),
                            IconImageSource = "\ue92d"
                        },
                    new CustomMenuItem
                    {
                            Text = Display.News,
                            Command = NavigateCommand, 
                            CommandParameter = PageNames.newsdetail.ToString(),
                            IconImageSource = "\ue939"
                        },
                    new CustomMenuItem
                    {
                            Text = Display.AboutUs,
                            Command = NavigateCommand, 
                            CommandParameter = PageNames.aboutus.ToString(),
                            IconImageSource = "\ue92d"
                        },
                    ];
            }
            catch (Exception )
            {
            }
        }

        /// <summary>
        /// The route must arrive as a string for the token check to run. Routes for user name,
        /// password, payment cards, payment history and notifications need a token, and with
        /// Settings.Token null or empty the command opens login instead. Example: "paymentcards"
        /// with no token goes to the login route, while "aboutus" navigates even without one.
        /// </summary>
        public ICommand NavigateCommand => new Command(args =>
        {
            if (args is string route)
            {
                if(route == PageNames.changeusername.ToString() || route == PageNames.changepassword.ToString() || route == PageNames.paymentcards.ToString() || route == PageNames.paymenthistorypage.ToString() || route == PageNames.notification.ToString())
                {
                    if(string.IsNullOrEmpty(Settings.Token))
                    {
                        Shell.Current.GoToAsync($"{PageNames.login}");
                        Shell.Current.FlyoutIsPresented = false;
                        return;
                    }
                }
            }
            // A non-string argument skips the token check and is formatted into the route as it
            // is. Navigation starts without being awaited, and the flyout closes right after.
            try
            {
                var state = Shell.Current.CurrentState;
                Shell.Current.GoToAsync($"{args}");
                Shell.Current.FlyoutIsPresented = false;
            }
            catch
            {
                //ignored
            }
            
        });

        public bool IsLoggedIn
        {
            get
            {
                return isLoggedIn;
            }
            set
            {
                SetProperty(ref isLoggedIn, value);
            }
        }

        public string UserName
        {
            get
            {
                return userName;
            }
            set
            {
                SetProperty(ref userName, value);
            }
        }

        public string MRN
        {
            get
            {
                return mrn;
            }
            set
            {
                SetProperty(ref mrn, value);
            }
        }


        /// <summary>
        /// This is rebuilt from the running app's version on every read.
        /// </summary>
        public string CurrentVersion => $"SELLEZO App version: {VersionTracking.CurrentVersion}";

        /// <summary>
        /// Clears the token model and stored vital signs, then installs a fresh AppShell as the
        /// main page. Only HttpValidationException is caught, and it only clears IsBusy on the main
        /// thread; other exceptions leave the command.
        /// </summary>
        public ICommand LogOutCommand => new Command(() =>
        {
            try
            {
                Settings.TokenModel = null;
                Settings.VitalSigns = null;
                Application.Current.MainPage = new AppShell();
            }
            catch (SyveRio.Shared.HttpValidationException er)
            {
                var error = er.Errors[0];
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            }
        });

        /// <summary>
        /// Goes through the navigation service resolved in the base class rather than
        /// Shell.Current, without awaiting, then closes the flyout.
        /// </summary>
        public ICommand LoginCommand => new Command(() =>
        {
            navigationService.GoToAsync($"{PageNames.login}");
            Shell.Current.FlyoutIsPresented = false;
        });
    }
}
