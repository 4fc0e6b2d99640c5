/*
 * Runs the appointment actions shared by the appointment screens: checking in and adding a
 * calendar reminder. Check-in asks the appointment service for a status and then does one of three
 * things: it opens a virtual-visit link in the browser, it shows a server message, or it registers
 * arrival. An arrival that needs payment shows a confirm dialog, and GotoPayment sends the user to
 * a payment page once the dialog answers Ok. Messages for the user collect in a dictionary, and
 * the check-in command's finally block shows them in a modal dialog. Both commands set IsBusy on
 * the main thread and reset it when they finish.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Controls.CalendarControls;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.AppointmentDetaliService;
using SyveRio.Shared;
using SyveRio.Shared.Enums;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using System.Collections.ObjectModel;
using System.Windows.Input;
using BaseModel = SyveRio.Shared.BaseModel;

namespace SyveRio.ViewModels;

public class AppointmentBaseViewModel : BaseViewModel
{
    private readonly CalendarEvent eventToUpdate;
    private readonly ICalendarStore calendarStore;
    /// <summary>
    /// Resolved once, when the view model is created; both commands use this same service instance.
    /// </summary>
    private IAppointmentDetaliService appointmentDetaliService = DependencyService.Get<IAppointmentDetaliService>();


    /// <summary>
    /// Gets/sets the calendar events.
    /// </summary>
    public ObservableCollection<CalendarEvent> Events { get; set; } = new ObservableCollection<CalendarEvent>();

    /// <summary>
    /// Gets/sets the calendars.
    /// </summary>
    public ObservableCollection<Calendar> Calendars { get; set; } = new ObservableCollection<Calendar>();

    public AppointmentBaseViewModel()
    {
       
    }

    /// <summary>
    /// The expression body builds a new Command each time the property is read. The outer catch
    /// swallows any failure, so the caller never sees an exception.
    /// </summary>
    public ICommand CheckInCommand => new Command(async (input) =>
    {
        try
        {
            // Input that isn't an AppointmentModel, including null, makes the command do nothing.
            AppointmentModel appointment = input as AppointmentModel;
            if (appointment != null)
            {
                // Collects the text for the message dialog. Any branch that adds a "Message" entry
                // causes the finally block to show it.
                Dictionary<string, string> data = new Dictionary<string, string>();

                try
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = true;
                    });
                    var response = await appointmentDetaliService.GetCheckInStatus(appointment.Id);

                    // A response of any other type, or null, adds no message and ends the command
                    // without any dialog.
                    if (response is AppointmentStatusModel status)
                    {
                        // A virtual URL takes priority over any message or arrival handling.
                        if (!string.IsNullOrEmpty(status.VirtuaURL))
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                IsBusy = false;
                            });
                           
                            // Closes every open modal before leaving the app, so no dialog is left
                            // above the page when the user comes back.
                            if (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                while (Shell.Current.Navigation.ModalStack.Count > 0)
                                {
                                    await Shell.Current.Navigation.PopModalAsync();
                                }
                            }
                            await Task.Delay(300);
                            await Browser.OpenAsync(status.VirtuaURL);
                        }
                        else if (status.Message != "") 
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                IsBusy = false;
                            });
                            data.Add("Message", status.Message);
                        }
                        else
                        {
                            // The arrival call happens only when the status has neither a URL nor
                            // a message.
                            var arriveResponse = await appointmentDetaliService.MakeArriveAppointment(appointment.Id);
                            if (arriveResponse != null)
                            {
                                MainThread.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                });
                                var arriveStatus = arriveResponse as ServiceCheckInResponseModel;
                                if (arriveStatus != null)
                                {
                                    // Failed and Pending only show the server message.
                                    // ReturnToSELLEZO leads to payment. Any other status shows
                                    // nothing.
                                    if (arriveStatus.Status == PaymentTransactionStatus.Failed || arriveStatus.Status == PaymentTransactionStatus.Pending)
                                    {
                                        data.Add("Message", arriveStatus.Message);
                                    }
                                    else if (arriveStatus.Status == PaymentTransactionStatus.ReturnToSELLEZO)
                                    {
                                        // Clears the modal stack so the confirm dialog is the only
                                        // modal shown.
                                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                                        {
                                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                                            {
                                                await Shell.Current.Navigation.PopModalAsync();
                                            }
                                        }
                                        data.Add("Message", arriveStatus.Message);

                                        var messageView = new ConfirmDialogView();
                                        WeakReferenceMessenger.Default.Unregister<NavigationArgs>(this);
                                        // Sends the message before the push, which is queued on
                                        // the main thread, so the new dialog's data is published
                                        // ahead of its appearance.
                                        WeakReferenceMessenger.Default.Send(new DialogParameters(data));
                                        MainThread.BeginInvokeOnMainThread(async () =>
                                        {
                                            await Shell.Current.Navigation.PushModalAsync(messageView);
                                        });
                                        // Registers the payment handler that reacts when the
                                        // confirm dialog replies.
                                        GotoPayment(arriveStatus.CheckIn, arriveStatus.Fees, arriveStatus.TransactionId, appointment.Id);
                                        // Emptying the dictionary stops the finally block from
                                        // showing a second dialog with the same message, on top of
                                        // the confirm dialog.
                                        data.Clear();

                                    }
                                }
                            }
                        }
                    }
                }
                catch (SyveRio.Shared.HttpValidationException ex)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                    // Only the first validation error is shown. An empty Errors collection would
                    // throw here, and the outer catch would swallow that exception after the
                    // finally block runs.
                    var error = ex.Errors[0];
                    // Replacing the dictionary drops any message collected before the exception,
                    // so only the error text is shown.
                    data = new Dictionary<string, string>();
                    data.Add("Message", error.Error);
                    var messageView = new ConfirmDialogView();
                }
                catch (SyveRio.Shared.HttpNoContentException)
                {
                    // No content means there is nothing to tell the user, so only the busy flag is
                    // reset.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }
                catch (Exception ex)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }
                finally
                {
                    // Resets the busy flag on every path, including paths where a branch above
                    // already reset it.
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                   
                    // For example, a Failed arrival adds one entry, so Count is 1 and a
                    // MessageDialogView opens with that text.
                    if (data.Count > 0)
                    {
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        MessageDialogView messageView = new MessageDialogView();
                   
                        MainThread.BeginInvokeOnMainThread(async () =>
                        {
                            await Shell.Current.Navigation.PushModalAsync(messageView);
                        });
                        WeakReferenceMessenger.Default.Send(new DialogParameters(data));
                    }
                }
            }
        }
        catch (Exception ex)
        {

        }
    });

    /// <summary>
    /// Called only from the ReturnToSELLEZO branch of the check-in command. It carries the arrival
    /// response's check-in, fees and transaction id, plus the appointment id, into the payment
    /// message.
    /// </summary>
    void GotoPayment(int checkIn, decimal fees, string transactionId, int appointmentid)
    {
        try
        {
            // Registers a one-shot handler for the confirm dialog's result, in place of one left
            // by a dialog closed without a reply. It runs for any result, but only Ok starts
            // payment, and it always unregisters itself afterwards, so each check-in gets at most
            // one payment attempt.
            WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
            WeakReferenceMessenger.Default.Register<ConfirmDialog>(this, async (type, result) =>
            {
                // The handler still runs for Cancel or any other result, but for those it only
                // unregisters itself.
                if (result.Value.Equals(PopupMessageDialogResult.Ok))
                {
                    // Source 1 opens PaymentPage and sends the fees and a Regular payment type.
                    // Source 2 opens HyperPayPage and sends no fees. Any other source value opens
                    // nothing.
                    if (Settings.PaymentSource == 1)
                    {
                        navigationService.GoTo(new PaymentPage());
                        WeakReferenceMessenger.Default.Send(new CheckoutPayment(new PaymentModel
                        {
                            CheckIn = checkIn,
                            Fees = fees,
                            TransacationId = transactionId,
                            PaymentType = PaymentType.Regular,
                            Group = "Appointment",
                            Id = appointmentid
                        }));
                    }
                    else if (Settings.PaymentSource == 2)
                    {
                        navigationService.GoTo(new HyperPayPage());
                        WeakReferenceMessenger.Default.Send(new CheckoutPayment(new PaymentModel
                        {
                            CheckIn = checkIn, 
                            TransacationId = transactionId,
                            Id = appointmentid, Group = "Appointment"
                        }));
                    }

                }
                // Runs after any result, so the handler cannot fire again for a later dialog.
                WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
            });
        }
        catch(Exception ex)
        {

        }
    }

    public Calendar SelectedCalendar { get; set; }

    /// <summary>
    /// Adds a 15-minute event for the appointment to the device calendar. It tries each calendar in
    /// turn and stops at the first one that accepts the event.
    /// </summary>
    public ICommand CalendarEventReminderCommand => new Command(async (args) =>
    {
        try
        {
            var readResponse = await appointmentDetaliService.ReadAppointments();

            AppointmentModel appointment = args as AppointmentModel;
            if (appointment != null)
            {
                // The branch label depends on the branch id: jeddah and riyadh get their own
                // names, and any other id is labeled as a virtual consultation.
                string branch = "";
                string location = appointment.Location;
                string map = appointment.Map;
                if (appointment.Branch.Id.Equals((int)Branches.jeddah))
                {
                    branch = Resources.Display.SELLEZOKingFahad;
                }
                else if (appointment.Branch.Id.Equals((int)Branches.riyadh))
                {
                    branch = Resources.Display.SELLEZOKingAbdullah;
                }
                else
                {
                    branch = Resources.Display.VirtualConsulltation;
                }

                var statusWrite = await Permissions.CheckStatusAsync<Permissions.CalendarWrite>();
                var statusRead = await Permissions.CheckStatusAsync<Permissions.CalendarRead>();
                var statusRemnders = await Permissions.CheckStatusAsync<Permissions.Reminders>();
                if (statusWrite != PermissionStatus.Granted && statusRead != PermissionStatus.Granted) 
                {
                    statusWrite = await Permissions.RequestAsync<Permissions.CalendarWrite>();
                    statusRead = await Permissions.RequestAsync<Permissions.CalendarRead>();
                }
                // RequestReminderPermissionAsync returns no status, so the status is checked again
                // after it runs.
                if (statusRemnders != PermissionStatus.Granted)
                {
                    // Request the reminders permission
                    await RequestReminderPermissionAsync();
                    statusRemnders = await Permissions.CheckStatusAsync<Permissions.Reminders>();
                }
                // All three permissions must be granted. Otherwise no event is created and no
                // toast appears, and only the busy flag is reset.
                if (statusWrite == PermissionStatus.Granted && statusRead == PermissionStatus.Granted && statusRemnders == PermissionStatus.Granted)
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = true;
                    });
                    var calendars = await CalendarStore.Default.GetCalendars();
                    bool added = false;
                    foreach (var cal in calendars)
                    {

                        try
                        {
                            // The title names the doctor, and the description adds the patient,
                            // branch, location and map. The map value is also passed as the event
                            // location. For example, an appointment at 10:00 gets an event from
                            // 10:00 to 10:15.
                            string id = await CalendarStore.CreateEvent(cal.Id, Resources.Display.ShowAppointment + " " + Resources.Display.Doctors + " " + appointment.Doctor,
                            Resources.Display.AppointmentReminder + " " + Resources.Display.For + " " + appointment.Patient +
                            " " + Resources.Display.Doctors + " "+ appointment.Doctor + " " + Resources.Display.In + " " + branch + " " +
                            location + " " + Resources.Display.location + " " + map,
                            map, appointment.Time, appointment.Time.AddMinutes(15));
                            added = true;
                            // Stops at the first calendar that accepts the event, so the reminder
                            // is added only once.
                            break;
                        }
                        catch(Exception ex)
                        {
                        }
                    }
                    // This toast is shown after the loop only when a calendar accepted the event.
                    if (added)
                        Toast.Instance.Show<ToastPage>(new { Message = Resources.Display.AppointmentAddedToYourCalendar, Duration = 2500 });
                }
                // Resets the busy flag on the normal path, including the path where permission was
                // refused. The finally block resets it again after an exception.
                MainThread.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            }
        }
        catch(Exception ex)
        {

        }
        finally
        {
            MainThread.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }
    });

    /// <summary>
    /// Asks for the reminders permission through a chain of alerts. The system prompt appears only
    /// if the user taps Allow on the explanation alert first. Every path ends with an alert that
    /// reports the outcome.
    /// </summary>
    public async Task RequestReminderPermissionAsync()
    {
        var status = await Permissions.CheckStatusAsync<Permissions.Reminders>();
        if (status != PermissionStatus.Granted)
        {
            // Explain why we need the permission
            bool shouldRequest = await Application.Current.MainPage.DisplayAlert(
                "Permission Required",
                "We need access to your calendar to set reminders for your appointments.",
                "Allow", "Deny");

            if (shouldRequest)
            {
                // The result alert below reflects what the system prompt returns, not the earlier
                // choice of Allow.
                status = await Permissions.RequestAsync<Permissions.Reminders>();
                if (status == PermissionStatus.Granted)
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "Permission Granted",
                        "You can now receive reminders for your appointments.",
                        "OK");
                }
                else
                {
                    await Application.Current.MainPage.DisplayAlert(
                        "Permission Denied",
                        "You denied the permission. Reminders cannot be set.",
                        "OK");
                }
            }
            else
            {
                // Tapping Deny skips the system prompt entirely, so the permission stays as it
                // was.
                await Application.Current.MainPage.DisplayAlert(
                    "Permission Denied",
                    "You chose not to grant permission. Reminders cannot be set.",
                    "OK");
            }
        }
        else
        {
            // Called from the reminder command only when the permission is not granted, so this
            // alert appears there only if the permission became granted between the two checks.
            await Application.Current.MainPage.DisplayAlert(
                "Permission Already Granted",
                "You have already granted permission to set reminders.",
                "OK");
        }
    }
}
