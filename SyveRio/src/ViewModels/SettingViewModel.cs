/*
 * Backs a settings screen whose bound toggles switch language, light/dark theme, notifications and
 * calendar reminders, and also provides logout and account-navigation commands. The constructor
 * seeds each backing field from the persisted Settings values, so the toggles open at their stored
 * state. Each setter ignores a value equal to its backing field. Otherwise it writes Settings,
 * applies the change app-wide and then calls navigationService.RefreshPages. Notifications and
 * Reminders do not keep the incoming value directly; they queue main-thread work that reads back
 * the real system or permission state and raises PropertyChanged once that state is known.
 */
using SyveRio.Helpers;
using SyveRio.ViewModels;
using SyveRio.Services.SettingsService;
using SyveRio.Shared;
using System.Linq;
using System.Net.NetworkInformation;
using System.Resources;
using System.Text.Json;
using System.Web;
using System.Windows.Input;
using SyveRio.Resources;
using SyveRio.Services.DoctorService;
using SyveRio.Services.SpecialtyService;
using SyveRio.Models;
using System.Collections.Generic;
using Microsoft.Maui.Controls;
using SyveRio.Views;
using Font = Microsoft.Maui.Font;
using Microsoft.Maui.ApplicationModel;

namespace SyveRio.ViewModels
{
    public class SettingViewModel : BaseViewModel
    {
        /// <summary>
        /// Resolved in the constructor and used only to ask whether notifications are currently
        /// enabled.
        /// </summary>
        private readonly ISettingsService _notificationService;
        bool language;
        bool reminders;
        bool theme;
        string font;
        bool notifications;
        /// <summary>
        /// Resolved at field initialisation, which runs before the constructor body.
        /// </summary>
        private readonly IDoctorService doctorService = DependencyService.Get<IDoctorService>();
        private readonly ISpecialtyService specialtyService = DependencyService.Get<ISpecialtyService>();
        public SettingViewModel()
        {
            // true means Arabic; every other stored language maps to false, which the Language
            // setter treats as English.
            language = Settings.Language == LanguageType.Arabic ? true : false;
            // true only when the stored name is exactly "dark"; any other string, including null,
            // starts the toggle in light mode.
            theme = Settings.ThemeName == "dark" ? true : false;
            notifications = Settings.Notifications;
            reminders = Settings.Reminders;
            _notificationService = DependencyService.Get<ISettingsService>();
        }
        public string Font
        {
            get => font;
            set
            {
                var st = Settings.Language;

            }
        }
        public bool Language
        {
            get => language;
            set
            {
                // Skips the whole reload when a binding writes back the same value.
                if (value != language)
                {
                    try
                    {

                        language = value;
                        // Settings is written after the field so that the font, culture and branch
                        // below all read the new language.
                        Settings.Language = value == true ? LanguageType.Arabic : LanguageType.English;
                        Settings.FontFamily = Settings.Language == LanguageType.Arabic ? "Ducowheadlinearbic" : "Coheadlineltengkish";
                        // Replacing the AppFontFamily resource entry lets views that reference
                        // that key dynamically switch font without being rebuilt.
                        Microsoft.Maui.Controls.Application.Current.Resources["AppFontFamily"] = Settings.FontFamily;
                        if (Settings.IsArabic)
                        {
                            Display.Culture = Display.Culture.ToArabic();
                            // Display.Culture has already been converted on the line above, so
                            // both resource sets end with the same culture.
                            Errors.Culture = Display.Culture.ToArabic();
                        }
                        else
                        {
                            Display.Culture = Display.Culture.ToEnglish();
                            Errors.Culture = Display.Culture.ToEnglish();
                        }
                        // The cached list is cleared so doctors are read again for the new
                        // language; ReadDoctors is called without awaiting its result.
                        Settings.DoctorList = null;
                        doctorService.ReadDoctors();
                        // Specialties reload on a thread-pool thread and stay null until the read
                        // finishes, or stay null if the `as` cast yields null.
                        Task.Run(async () =>
                        {
                            Settings.Specialties = null;
                            var specialties = await specialtyService.ReadSpecialties() as IEnumerable<SpecialtyModel>;
                            if (specialties != null)
                                Settings.Specialties = specialties.ToList();
                        });
                        // Badge count and visit-type cache are reset, and the shell view model is
                        // rebuilt so shell content is created again under the new culture.
                        Settings.ShowBadges = 0;
                        Settings.HomeHealthVisitTypes = null;
                        App.ShellViewModel = new AppShellViewModel();
                        navigationService.RefreshPages();
                        // Raised last, after pages are refreshed, so the toggle reflects the
                        // committed language.
                        OnPropertyChanged(nameof(Language));
                    }
                    catch (Exception ex)
                    {

                    }
                }
            }
        }
        public bool ThemeName
        {
            get => theme;
            set
            {
                try
                {
                    // The field changes only when the value differs, so repeated writes do not
                    // refresh pages.
                    if (value != theme)
                    {
                        theme = value;
                        Settings.ThemeName = theme ? "dark" : "light";
                        // Any name other than "dark" falls back to AppTheme.Light.
                        Microsoft.Maui.Controls.Application.Current.UserAppTheme = Settings.ThemeName == "dark" ? AppTheme.Dark : AppTheme.Light;
                        navigationService.RefreshPages();

                    }
                }
                catch
                {
                    // Runs after any failure in the block above, even if the field already holds
                    // the new value, and rebuilds the shell to recover the UI.
                    App.ShellViewModel = new AppShellViewModel();
                    navigationService.RefreshPages();
                }

            }
        }
        public bool Notifications
        {
            get => notifications;
            set
            {
                try
                {
                    if (value != notifications)
                    {
                        // Opens the system notification settings whichever way the toggle moved;
                        // the requested value is never stored.
                        DependencyService.Get<ISettingsService>().OpenNotificationSettings();
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            // The field becomes whatever the service reports when this queued
                            // callback runs, so the toggle can snap back to its old state.
                            if (await _notificationService.AreNotificationsEnabledAsync())
                            {
                                notifications = true;
                                Settings.Notifications = notifications;
                                OnPropertyChanged(nameof(Notifications));
                            }
                            else
                            {

                                notifications = false;
                                Settings.Notifications = notifications;
                                OnPropertyChanged(nameof(Notifications));
                            }
                            navigationService.RefreshPages();
                        });
                    }
                }
                catch (Exception ex)
                {

                }
            }
        }
        public bool Reminders
        {
            get => reminders;
            set
            {
                try
                {
                    // Work is deferred to the main thread because it shows dialogs and requests a
                    // permission.
                    if (value != reminders)
                    {
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            // The field still holds the old value here, so this branch runs when
                            // switching from on.
                            if (reminders == true)
                            {
                                reminders = false;
                                Settings.Reminders = reminders;
                                OnPropertyChanged(nameof(Reminders));
                            }
                            else
                            {
                                // Reached only when switching on; the current permission status
                                // decides whether to prompt.
                                var granted = await Permissions.CheckStatusAsync<Permissions.Reminders>();
                                if (granted != PermissionStatus.Granted)
                                {
                                    // DisplayAlert returns true when the user taps Allow and false
                                    // for Deny.
                                    bool wantsPermission = await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(Display.PermissionGranted, Display.Weneedaccesstocalendartosetreminders, Display.Allow, Display.Deny);
                                    if (wantsPermission)
                                    {
                                        granted = await Permissions.RequestAsync<Permissions.Reminders>();
                                        if (granted == PermissionStatus.Granted)
                                        {
                                            Settings.Reminders = true;
                                            await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(Display.PermissionGranted, Display.Youcannowreceivereminders, Display.Ok);
                                        }
                                        else
                                        {
                                            Settings.Reminders = false;
                                            await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(Display.PermissionGranted, Display.Youdeniedthepermission, Display.Ok);
                                        }

                                    }
                                    else
                                    {
                                        Settings.Reminders = false;
                                        await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(Display.PermissionDenied, Display.Youchosenottograntpermission, Display.Ok);
                                    }
                                }
                                else
                                {
                                    Settings.Reminders = true;
                                    await Microsoft.Maui.Controls.Application.Current.MainPage.DisplayAlert(Display.PermissionAlreadyGranted, Display.Youhavealreadygrantedpermission, Display.Ok);
                                }
                                // All three switch-on outcomes converge here, so a refused or
                                // denied permission leaves the toggle off even though the user
                                // switched it on.
                                reminders = Settings.Reminders;
                                OnPropertyChanged(nameof(Reminders));
                            }
                            // Runs for both the off and on paths, after the state has settled.
                            navigationService.RefreshPages();


                        });
                    }
                }
                catch (Exception ex)
                {

                }

            }
        }
        /// <summary>
        /// A new Command is created on every read. Logging out clears the stored token and then
        /// refreshes pages.
        /// </summary>
        public ICommand LogOutCommand
            => new Command(() =>
            {
                try
                {
                    Settings.TokenModel = null;
                    navigationService.RefreshPages();
                }
                catch (Exception ex)
                {

                }
            });

        public ICommand ChangeUserNameCommand
            => new Command(async () =>
            {
                // Uses the relative Shell route "changeusername", which has to be registered for
                // navigation to succeed.
                await Shell.Current.GoToAsync("changeusername");
            });
        public ICommand ChangePasswordCommand
            => new Command(async () =>
            {
                // Navigates to the "changepassword" route the same way; this command has no
                // try/catch, unlike LogOutCommand.
                await Shell.Current.GoToAsync("changepassword");
            });

    }
}
