/*
 * Backs a screen that lists appointment entries, split by a segment control into entries whose
 * Group is "Appointment" and entries whose Group is "Service". The constructor registers one-shot
 * messenger handlers. The Appointments message supplies the full list in itemsSource, or starts
 * loading it. The SelectedSegmentIndex message picks the tab. Setting that index filters
 * itemsSource into the bound Appointments collection and toggles the empty view. Commands cancel
 * an appointment after a confirmation dialog, reschedule it, open the booking or requested
 * services pages, and launch a location link.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SyveRio.Controls.CalendarControls;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.AppointmentDetaliService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Builds on AppointmentBaseViewModel, which supplies SetProperty, IsBusy and navigationService
    /// as used here.
    /// </summary>
    public class AppointmentDetaliViewModel : AppointmentBaseViewModel
    {
        ObservableCollection<AppointmentModel> appointments;
        bool isVisible;
        bool showBookAppointment;
        string noData;
        bool showEmptyView;
        AppointmentModel scrolledAppointment;
        PopupMessageDialogResult confirmValue;
        int selectedSegmentIndex;
        /// <summary>
        /// Holds the full, unfiltered list. The segment filter and the reload after a cancellation
        /// both read it, and Appointments is always rebuilt from it rather than edited in place.
        /// </summary>
        List<AppointmentModel> itemsSource;
        DoctorModel selectedDoctor;
        public AppointmentModel ScrolledAppointment
        {
            get => scrolledAppointment;
            set => SetProperty(ref scrolledAppointment, value);
        }
        public int SelectedSegmentIndex
        {
            get => selectedSegmentIndex;
            // The callback runs only when SetProperty sees a new value, so assigning the current
            // index again does nothing. The constructor works around this by resetting the backing
            // field first.
            set => SetProperty(ref selectedSegmentIndex, value, () =>
              {
                  // Clears the scroll target, because the previous item may not exist in the newly
                  // filtered list.
                  ScrolledAppointment = null;
                  if (itemsSource != null)
                  {
                      var group = "";
                      // Index 0 selects the "Appointment" group and shows the book button. Any
                      // other index, for example 1, selects "Service" and hides it.
                      if (SelectedSegmentIndex == 0)
                      {
                          group = "Appointment";
                          NoData = Resources.Display.NoAppointments;
                          ShowBookAppointment = true;
                      }
                      else
                      {
                          group = "Service";
                          NoData = Resources.Display.NoServices;
                          ShowBookAppointment = false;
                      }
                      // The Group match is exact and case-sensitive, so entries with any other
                      // Group value appear under neither tab.
                      Appointments = new ObservableCollection<AppointmentModel>(itemsSource.Where(x => x.Group == group));
                  }
                  // If itemsSource is still null, Appointments keeps its earlier value, and the
                  // empty view follows that value, null or empty meaning empty.
                  if (Appointments == null || Appointments.Count == 0)
                  {
                      ShowEmptyView = true;
                  }
                  else
                  {
                      ShowEmptyView = false;
                  }

                  // IsBusy is cleared on the main thread, because this setter can be reached from
                  // the background task started by the Appointments handler.
                  MainThread.BeginInvokeOnMainThread(() =>
                  {
                      IsBusy = false;
                  });
              });
        }
        public ObservableCollection<CalendarEvent> Events { get; set; } = new ObservableCollection<CalendarEvent>();
        /// <summary>
        /// Resolved once, when the view model is constructed. The constructor's load and every
        /// cancellation use this same instance.
        /// </summary>
        IAppointmentDetaliService appointmentDetaliService = DependencyService.Get<IAppointmentDetaliService>();
        /// <summary>
        /// Registration happens in a main-thread callback, so messages sent before that callback
        /// runs are not received by this instance. Any exception inside the constructor is
        /// swallowed.
        /// </summary>
        public AppointmentDetaliViewModel()
        {
           try{
               MainThread.BeginInvokeOnMainThread(() =>
               {
                    WeakReferenceMessenger.Default.Register<Appointments>(this, (type, model) =>
                    {
                        // A null payload keeps any list already held, and a later step then
                        // decides whether to fetch from the service.
                        if (model.Value != null)
                        {
                            itemsSource = model.Value;
                        }

                        // Loading runs off the UI thread. IsBusy changes are marshalled back to
                        // the main thread around the service call.
                        Task.Run(async () =>
                        {
                            if (itemsSource == null)
                            {
                                try{
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = true;
                                });
                                var appointmentsData = await appointmentDetaliService.ReadAppointments();
                                // Only a List<AppointmentModel> result is accepted. Any other
                                // result leaves itemsSource null, so both tabs show the empty
                                // view.
                                if (appointmentsData is List<AppointmentModel> list)
                                {
                                    itemsSource = list;
                                }
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                });
                                }finally{
                                   Device.BeginInvokeOnMainThread(() =>
                                    {
                                        IsBusy = false;
                                    });
                                }  
                            }
                            // Filtering is forced only when nothing is displayed yet, so a list
                            // already on screen is not rebuilt.
                            if(Appointments==null || Appointments.Count==0){
							var current = SelectedSegmentIndex;
							// Writing the backing field directly to -1 makes the following
							// assignment differ from the stored value. SetProperty then runs the
							// filtering callback for the same index. For example, with the index
							// at 0, the field goes 0 to -1, then back to 0 through the setter.
							selectedSegmentIndex = -1;
							SelectedSegmentIndex=current;
                         }
                    });
                      // Unregistering right after starting the task means only the first
                      // Appointments message is handled. The task still finishes in the
                      // background.
                      WeakReferenceMessenger.Default.Unregister<Appointments>(this);

                    });
               // The tab is taken from the first message only, and each later SelectedSegmentIndex
               // message is ignored.
               WeakReferenceMessenger.Default.Register<SelectedSegmentIndex>(this, (type, model) =>
                    {
                        SelectedSegmentIndex = model.Value;
                        WeakReferenceMessenger.Default.Unregister<SelectedSegmentIndex>(this);

                    });
                    // Only the first ScrollToAppointment message is consumed. Its payload does not
                    // change ScrolledAppointment.
                    WeakReferenceMessenger.Default.Register<ScrollToAppointment>(this, (type, model) =>
                  {
                      var value = model;
                      Task.Run(async () =>
                      {
                          await Task.Delay(100);
                      });

                      WeakReferenceMessenger.Default.Unregister<ScrollToAppointment>(this);
                  });
				Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
               });
          }catch{
          } 

        }
        public string NoData
        {
            get => noData;
            set => SetProperty(ref noData, value);
        }
        public bool ShowBookAppointment
        {
            get => showBookAppointment;
            set => SetProperty(ref showBookAppointment, value);
        }

        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }
        public ObservableCollection<AppointmentModel> Appointments
        {
            get => appointments;
            set => SetProperty(ref appointments, value);
        }

        public bool ShowEmptyView
        {
            get => showEmptyView;
            set => SetProperty(ref showEmptyView, value);
        }

        /// <summary>
        /// A new Command is created on each read of this property. Input that is null or not an
        /// AppointmentModel does nothing, and any exception is swallowed.
        /// </summary>
        public ICommand CancelCommand
        {
            get => new Command(input =>
            {
                try{
                 if(input!=null){
                 var appointment = input as AppointmentModel;
                    if (appointment != null)
                    {
                            var data = new Dictionary<string, string>();
                            data.Clear();
                            // These keys configure the confirmation dialog. They are sent through
                            // DialogParameters once the dialog has been pushed.
                            data.Add("Title", "");
                            data.Add("CancelText", SyveRio.Resources.Display.No);
                            data.Add("Message", Resources.Display.ConfirmAppointmentCancelation);
                            var confirmView = new ConfirmDialogView();
                            Device.BeginInvokeOnMainThread(async () =>
                            {
                               // Every open modal is popped first, so the confirmation dialog is
                               // the only modal on the stack.
                               if (Shell.Current.Navigation.ModalStack.Count > 0)
                                {
                                    while (Shell.Current.Navigation.ModalStack.Count > 0)
                                    {
                                        await Shell.Current.Navigation.PopModalAsync();
                                    }
                                }
                                await Shell.Current.Navigation.PushModalAsync(confirmView);
                                // The dialog content is sent only after the push completes, so the
                                // pushed ConfirmDialogView has already been created when the
                                // message goes out.
                                WeakReferenceMessenger.Default.Send(new DialogParameters(data));
                            });
                            

                        // The reply listener is registered per cancel request, in place of one left
                        // by a dialog closed without a reply, and removed in the finally block after
                        // an "OK" reply, or at once after any other reply.
                        WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
                        WeakReferenceMessenger.Default.Register<ConfirmDialog>(this, async (r, m) =>
                        {
                            // Any reply other than OK only removes the listener, and the
                            // appointment stays as it is.
                            if (m.Value == PopupMessageDialogResult.OK)
                            {
                                Device.BeginInvokeOnMainThread(() =>
                              {
                                  IsBusy = true;
                              }); 
                                Dictionary<string, string> errorData = new Dictionary<string, string>();
                                errorData.Clear();
                                try
                                {
                                    // The toast and calendar cleanup happen only when the result
                                    // casts to AppointmentStatusModel. The list is reloaded either
                                    // way.
                                    var value = await appointmentDetaliService.CancelAppointment(appointment.Id);
                                    var response = value as AppointmentStatusModel;
                                    if (response != null)
                                    {
                                        Toast.Instance.Show<ToastPage>(new { Message = response.Message, Duration = 1500 });
                                        var calendars = await Controls.CalendarControls.CalendarStore.Default.GetCalendars();
                                        if (calendars == null)
                                        {
                                            Console.WriteLine("Calendar not found.");
                                        }
                                        else
                                        {
                                            foreach (var calendar in calendars)
                                            {
                                                // Read-only calendars are skipped, since their
                                                // events cannot be deleted.
                                                if (calendar.IsReadOnly.Equals(false))
                                                {
                                                    var events = await Controls.CalendarControls.CalendarStore.GetEvents(calendar.Id);
                                                    if (events != null)
                                                    {
                                                        foreach (var calendarEvent in events)
                                                        {
                                                            // An event matches if it starts at the appointment's
                                                            // time and its description names the doctor, as the
                                                            // reminder added for it does.
                                                            if (calendarEvent.StartDate.Equals(appointment.Time) && (calendarEvent.Description?.Contains(appointment.Doctor) ?? false))
                                                            {
                                                                await Controls.CalendarControls.CalendarStore.Default.DeleteEvent(calendarEvent.Id);
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                    // The list is fetched again from the service rather than
                                    // removing the cancelled item locally, so the screen reflects
                                    // the service's current state.
                                    var appointmentsResponse = await appointmentDetaliService.ReadAppointments();
                                    if (appointmentsResponse is IEnumerable<AppointmentModel> data)
                                    {
                                        itemsSource = data.ToList();
                                        // Only the "Appointment" group is shown after the reload,
                                        // whatever tab was selected, since cancellation applies to
                                        // appointments.
                                        data = itemsSource.Where(x => x.Group == "Appointment");
                                        Appointments = new ObservableCollection<AppointmentModel>(data);
                                    }
                                    if (Appointments == null || Appointments.Count == 0)
                                    {
                                        ShowEmptyView = true;
                                    }
                                    else
                                    {
                                        ShowEmptyView = false;
                                    }
                                    Device.BeginInvokeOnMainThread(() =>
                                    {
                                        IsBusy = false;
                                    });
                                }
                                catch (HttpValidationException exception)
                                {
                                    // Only the first validation error is shown. For example, with
                                    // two errors, the toast carries the text of Errors[0].
                                    ErrorModel errorValue = exception.Errors[0];
                                    errorData.Add("Message", errorValue.Error);
                                }
                                catch
                                {
                                }
                                finally
                                {
                                    // errorData is filled only by the validation catch, so this
                                    // toast appears only for that failure.
                                    if (errorData.Count > 0)
                                    {
                                        Toast.Instance.Show<ToastPage>(new { Message = errorData["Message"], Duration = 1500 });
                                    }
                                    // Replacing MainPage with a new AppShell rebuilds the shell
                                    // after every confirmed cancellation, whether it succeeded or
                                    // failed.
                                    Application.Current.MainPage = new AppShell();
                                    WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
                                }
                            }
                            else
                            {
                                WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
                            }
                        });
                    }
 }
                }catch{
                }
            });
        }
        public DoctorModel SelectedDoctor
        {
            get => selectedDoctor;
            set => SetProperty(ref selectedDoctor, value);
        }
        /// <summary>
        /// Opens BookingPage, then sends NavigationArgs with 0 to whatever listens for it.
        /// </summary>
        public ICommand BookAppointment => new Command(() =>
        {
            navigationService.GoTo(new BookingPage());
            WeakReferenceMessenger.Default.Send(new NavigationArgs(0));

        });
        public ICommand ViewServicesCommnad => new Command(async input =>
        {
            try
            {
                // The services page is opened for every input. An item with a CaseVisitId is then
                // sent to it to load its services.
                navigationService.GoTo(new RequestedServicesPage());
                var appointment = input as AppointmentModel;
                if (appointment != null)
                {
                    if (appointment.CaseVisitId != null)
                    {
                        WeakReferenceMessenger.Default.Send(new Loadservices(appointment));
                    }
                }
            }
            catch
            {

            }
        });
        
        /// <summary>
        /// Input that is not an AppointmentModel is ignored.
        /// </summary>
        public ICommand RescheduleAppointment => new Command(async input =>
        {
            var appointment = input as AppointmentModel;
            if (appointment != null)
            {
                // FirstOrDefault gives null when no doctor in Settings.DoctorList has the
                // appointment's DoctorId. That null is then sent in BookAppointment.
                var selectedDoctor = Settings.DoctorList.Where(x => x.Id == appointment.DoctorId).FirstOrDefault();
                // Navigation is started without awaiting it. The three messages follow at once, in
                // the order branch, appointment id to cancel, then doctor.
                navigationService.GoToAsync($"{PageNames.bookingdetail}");
                WeakReferenceMessenger.Default.Send(new SelectBranch(appointment.BranchId));
                WeakReferenceMessenger.Default.Send(new CancelAppointment(appointment.Id));
                WeakReferenceMessenger.Default.Send(new BookAppointment(selectedDoctor));
            }
        });
        /// <summary>
        /// The argument's ToString() must be an absolute URI. A malformed value throws in the Uri
        /// constructor and is swallowed, so nothing opens.
        /// </summary>
        public ICommand SearchLocation => new Command(async args =>
        {
            try
            {
                if (args != null)
                {
                    var location = args.ToString();
                    await Launcher.OpenAsync(new Uri(location));
                }
            }
            catch
            {
            }
        });

        /// <summary>
        /// Sets IsBusy directly on the calling thread, unlike the main-thread dispatch used
        /// elsewhere in this class.
        /// </summary>
        private void IncreaseBusy()
        {
            IsBusy = true;
        }

        private void ClearBusy()
        {
            IsBusy = false;
        }
    }
}
