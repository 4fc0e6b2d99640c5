/*
 * Loads the user's notifications when the view model is built, clearing the badge count first.
 * Each notification is marked IsShow when it has a link or its type appears in Pages.
 * NavigationCommand opens the link in the browser or calls OpenAsync, and a tapped push message
 * also calls OpenAsync. OpenAsync goes to the page for the type and then sends that page's view
 * model a message saying what to show. A type missing from Pages leads nowhere.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.NotificationService;
using SyveRio.Shared;
using SyveRio.Shared.Enums;
using SyveRio.Views.Dialogs;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// The user's notifications. Opening the page clears the badge; a tapped notification opens
    /// its link, or the page its type leads to.
    /// </summary>
    public class NotificationViewModel : BaseViewModel
    {
        private NotificationAPIService notificationService = new();
        private ObservableCollection<NotificationsModel> notifications;
        private bool showEmptyView;

        /// <summary>
        /// Types missing here have no target page, so without a URL their notifications get IsShow
        /// false and cannot be tapped.
        /// </summary>
        static readonly Dictionary<NotificationType, PageNames> Pages = new()
        {
            { NotificationType.AppointmentAdded, PageNames.visitsappointment },
            { NotificationType.AppointmentCancelled, PageNames.visitsappointment },
            { NotificationType.Reminder, PageNames.visitsappointment },
            { NotificationType.AppointmentCheckIn, PageNames.visitsappointment },
            { NotificationType.CheckInChangedStatus, PageNames.visitsappointment },
            { NotificationType.LabResultAdded, PageNames.visits },
            { NotificationType.DirectedToSpecificLab, PageNames.visits },
            { NotificationType.RadiologyReportAdded, PageNames.visits },
            { NotificationType.DirectedToSpecificRadiology, PageNames.visits },
            { NotificationType.ApprovalAdded, PageNames.visits },
            { NotificationType.ChattingNotification, PageNames.chatting },
            { NotificationType.ChattingAlert, PageNames.chatting },
            { NotificationType.ChattingUpdate, PageNames.chatting },
            { NotificationType.VisionMeasurement, PageNames.visits },
            { NotificationType.BookAppointment, PageNames.homeappointment },
            { NotificationType.BookAppointmentWithDoctor, PageNames.searchspecialty },
            { NotificationType.BookAppointmentWithSpecialist, PageNames.searchspecialty },
            { NotificationType.HealthTracker, PageNames.monitorVitalPage },
        };

        /// <summary>
        /// Every type that Pages sends to visits needs an entry here, or OpenAsync's lookup throws
        /// KeyNotFoundException. The six visits types all have one.
        /// </summary>
        static readonly Dictionary<NotificationType, VisitType> VisitTypes = new()
        {
            { NotificationType.LabResultAdded, VisitType.Laboratory },
            { NotificationType.DirectedToSpecificLab, VisitType.Laboratory },
            { NotificationType.RadiologyReportAdded, VisitType.Radiology },
            { NotificationType.DirectedToSpecificRadiology, VisitType.Radiology },
            { NotificationType.ApprovalAdded, VisitType.Approvals },
            { NotificationType.VisionMeasurement, VisitType.VisionMeasurement },
        };

        public NotificationViewModel()
        {
            // Opening the page counts as seeing every notification, so both the stored and the
            // shown badge counts are reset.
            Settings.ShowBadges = 0;
            BadgeSettings.Instance.Count = 0;
            // Stays true until the finally block below, on the main thread, sets it back.
            IsBusy = true;
            // Runs in the background, so the constructor returns at once and the page shows its
            // busy state.
            Task.Run(async () =>
            {
                try
                {
                    var data = (await notificationService.ReadNotifications()).ToList();
                    // For example, a notification with no URL but with type Reminder is tappable;
                    // one with no URL and an unmapped type is not.
                    data.ForEach(x => x.IsShow = !string.IsNullOrEmpty(x.URL) || Pages.ContainsKey((NotificationType)x.NotificationTypes));
                    Notifications = new ObservableCollection<NotificationsModel>(data);
                }
                catch (UnauthorizedAccessException)
                {
                    // Not signed in or the session expired: an empty list with no error toast.
                    Notifications = new ObservableCollection<NotificationsModel>();
                }
                catch (Exception)
                {
                    Notifications = new ObservableCollection<NotificationsModel>();
                    Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
                }
                finally
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // Notifications is always set by this point, so Count never reads null.
                        ShowEmptyView = Notifications.Count == 0;
                        IsBusy = false;
                    });
                }
            });
        }

        public ObservableCollection<NotificationsModel> Notifications
        {
            get { return notifications; }
            set { SetProperty(ref notifications, value); }
        }

        public bool ShowEmptyView
        {
            get { return showEmptyView; }
            set { SetProperty(ref showEmptyView, value); }
        }

        public ICommand NavigationCommand => new Command(async args =>
        {
            try
            {
                // Non-tappable notifications and arguments of any other type are ignored.
                if (args is not NotificationsModel notification || !notification.IsShow)
                    return;

                if (!string.IsNullOrEmpty(notification.URL))
                {
                    // A link takes precedence over the notification's type.
                    await Browser.OpenAsync(notification.URL);
                    return;
                }
                await OpenAsync((NotificationType)notification.NotificationTypes);
            }
            catch
            {
            }
        });

        /// <summary>
        /// Opens the page a notification's type leads to; a tapped push message (MainActivity's
        /// NotificationMessage) comes here too. A type that leads nowhere opens nothing.
        /// </summary>
        public static async Task OpenAsync(NotificationType type)
        {
            // A type with no page returns quietly, so push messages of unmapped types open
            // nothing.
            if (!Pages.TryGetValue(type, out var page))
                return;
            // Navigates by the page name as a route.
            await Shell.Current.GoToAsync(page.ToString());
                // Sent after navigating, as the home and medical file tiles do, so the opened
                // page's view model receives what to show.
                if (page == PageNames.visitsappointment)
                    WeakReferenceMessenger.Default.Send(new Appointments(null));
                else if (page == PageNames.visits)
                    WeakReferenceMessenger.Default.Send(new BrowseVisitType(VisitTypes[type]));
                else if (page == PageNames.homeappointment)
                    WeakReferenceMessenger.Default.Send(new NavigationArgs(0));
        }
    }
}
