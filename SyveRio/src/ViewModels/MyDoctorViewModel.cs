/*
 * Loads medical specialties and doctors for a doctor-browsing screen, then starts booking for a
 * chosen doctor. The constructor calls fillData, which fetches specialties, puts an all-doctors
 * entry with Id 0 first, selects it and runs SelectedSpecialtyCommand, which loads the list
 * through getDoctors into Doctors. SelectCommand switches to a given doctor's specialty, reloads,
 * then sets ScrolledDoctor so the view can find that doctor. SelectedDoctorCommand counts the
 * doctor's branches other than the national one to either book directly or open a branch picker,
 * and sends signed-out users to login with the booking details attached as messages.
 */
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Services.DoctorService;
using SyveRio.Services.SpecialtyService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using SyveRio.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyveRio.ViewModels;

public class MyDoctorViewModel : BaseViewModel
{
    /// <summary>
    /// Reads Settings.Token on each access, so a null or empty token reads as logged out; the
    /// commands below check Settings.IsLoggedIn instead.
    /// </summary>
    public bool IsLoggedIn => !string.IsNullOrEmpty(Settings.Token);

    /// <summary>
    /// Both services are resolved from DependencyService once, when the view model is constructed.
    /// </summary>
    private readonly ISpecialtyService specialtyService = DependencyService.Get<ISpecialtyService>();

    private readonly IDoctorService doctorService = DependencyService.Get<IDoctorService>();

    private DoctorModel selectedDoctor;

    private ObservableCollection<DoctorModel> doctors;

    private ObservableCollection<SpecialtyModel> specialties;

    private SpecialtyModel selectedSpecialty;

    private ItemsViewScrolledEventArgs scrolledData;

    private string doctorSearch;

    /// <summary>
    /// Backs ScrolledDoctor, which SelectCommand sets to the doctor the list should show after a
    /// specialty switch.
    /// </summary>
    private DoctorModel scrolledDoctor;

    /// <summary>
    /// Starts at Branches.jeddah; no command in this class changes it.
    /// </summary>
    private int selectedBranch = (int)Branches.jeddah;
    public MyDoctorViewModel()
    {
        // fillData is async void, so this try only sees exceptions thrown before its first await;
        // later failures are handled inside fillData itself.
        try
        {
            fillData();
        }
        catch
        {

        }
    }

    /// <summary>
    /// Each load assigns a new collection here instead of editing the old one, so bindings see one
    /// replacement per reload.
    /// </summary>
    public ObservableCollection<DoctorModel> Doctors
    {
        get
        {
            return doctors;
        }
        set
        {
            SetProperty(ref doctors, value);
        }
    }

    /// <summary>
    /// getDoctors filters by this value, but setting it alone does not reload;
    /// SelectedSpecialtyCommand assigns it and then fetches.
    /// </summary>
    public SpecialtyModel SelectedSpecialty
    {
        get
        {
            return selectedSpecialty;
        }
        set
        {
            SetProperty(ref selectedSpecialty, value);
        }
    }

    public ObservableCollection<SpecialtyModel> Specialties
    {
        get
        {
            return specialties;
        }
        set
        {
            SetProperty(ref specialties, value);
        }
    }

    public int SelectedBranch
    {
        get
        {
            return selectedBranch;
        }
        set
        {
            SetProperty(ref selectedBranch, value);
        }
    }

    public DoctorModel SelectedDoctor
    {
        get
        {
            return selectedDoctor;
        }
        set
        {
            SetProperty(ref selectedDoctor, value);
        }
    }

    public DoctorModel ScrolledDoctor
    {
        get
        {
            return scrolledDoctor;
        }
        set
        {
            SetProperty(ref scrolledDoctor, value);
        }
    }

    /// <summary>
    /// Passed as the search text on every getDoctors call; changing it does not refetch until a
    /// command reloads.
    /// </summary>
    public string DoctorSearch
    {
        get
        {
            return doctorSearch;
        }
        set
        {
            SetProperty(ref doctorSearch, value);
        }
    }

    /// <summary>
    /// A new Command is built on every read of this property.
    /// </summary>
    public ICommand SelectedDoctorCommand
    {
        get
        {
            return new Microsoft.Maui.Controls.Command(async (arg) =>
            {
                try
                {


                    // When the argument is null or not a DoctorModel, the doctor already in
                    // SelectedDoctor is used.
                    var data = arg as DoctorModel;

                    if (data != null)
                    {
                        SelectedDoctor = data;
                    }
                    // Branch 10 is left out of the count, so a doctor whose only other branch is
                    // 10 still books directly, at that other branch.
                    if (SelectedDoctor.Branches.Where(x => x != (int)Branches.national).Count() == 1)
                    {
                        if (!Settings.IsLoggedIn)
                        {
                            Dictionary<string, object> messages = new Dictionary<string, object>();
                            // Signed out: the branch and doctor are packed into a dictionary,
                            // history is cleared on the way to LoginPage, and a NavigationArgs
                            // message names BookingDetailPage as where to continue with these
                            // messages. A doctor whose only branch is national gives a count of 0
                            // and matches neither this branch nor the picker branch, so nothing
                            // happens.
                            messages.Add("SelectBranch", SelectedDoctor.Branches.First(x => x != (int)Branches.national));
                            messages.Add("BookAppointment", SelectedDoctor);
                            navigationService.NavigateTo(typeof(LoginPage), HistoryBehavior.ClearHistory);
                            WeakReferenceMessenger.Default.Send(new Messages.NavigationArgs(new Dictionary<string, object>() { { "navigate_back", typeof(BookingDetailPage) }, { "messages", messages } }));
                            return;
                        }
                        // The SelectBranch and BookAppointment messages go out only after
                        // GoToAsync has completed.
                        await Microsoft.Maui.Controls.Shell.Current.GoToAsync(PageNames.bookingdetail.ToString());
                        WeakReferenceMessenger.Default.Send(new Messages.SelectBranch(selectedDoctor.Branches.First(x => x != (int)Branches.national)));
                        WeakReferenceMessenger.Default.Send(new Messages.BookAppointment(SelectedDoctor));
                    }
                    else if (SelectedDoctor.Branches.Where(x => x != (int)Branches.national).Count() > 1)
                    {
                        // Example: branches jeddah, riyadh and national give a count of 2, so the
                        // user picks a branch in this modal view.
                        var branchesView = new Views.Contents.BranchesView();
                        // Every open modal is popped one at a time, so the picker is the only
                        // modal on the stack.
                        if (Microsoft.Maui.Controls.Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Microsoft.Maui.Controls.Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Microsoft.Maui.Controls.Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        await Microsoft.Maui.Controls.Shell.Current.Navigation.PushModalAsync(branchesView);
                        // Registered after the picker is shown; result.Value is the chosen branch.
                        // The handler unregisters itself on both the signed-out and signed-in
                        // paths, so each picker session handles one selection.
                        WeakReferenceMessenger.Default.Register<Messages.SelectBranchDialog>(this, async (r, result) =>
                        {
                            if (!Settings.IsLoggedIn)
                            {
                                Dictionary<string, object> messages = new Dictionary<string, object>();
                                messages.Add("SelectBranch", result.Value);
                                messages.Add("BookAppointment", SelectedDoctor);
                                navigationService.NavigateTo(typeof(LoginPage), HistoryBehavior.ClearHistory);
                                WeakReferenceMessenger.Default.Send(new Messages.NavigationArgs(new Dictionary<string, object>() { { "navigate_back", typeof(BookingDetailPage) }, { "messages", messages } }));
                                WeakReferenceMessenger.Default.Unregister<Messages.SelectBranchDialog>(this);
                                return;
                            }
                            await navigationService.GoToAsync(PageNames.bookingdetail.ToString());
                            WeakReferenceMessenger.Default.Send(new Messages.SelectBranch(result.Value));
                            WeakReferenceMessenger.Default.Send(new Messages.BookAppointment(SelectedDoctor));
                            WeakReferenceMessenger.Default.Unregister<Messages.SelectBranchDialog>(this);
                        });
                    }
                }
                catch (Exception ex)
                {

                }
            });
        }
    }

    public ICommand SelectedSpecialtyCommand
    {
        get
        {
            return new Microsoft.Maui.Controls.Command(async (args) =>
           {
               try
               {
                   // A null argument ends the command before any selection or fetch.
                   if (args == null)
                       return;
                   var data = args as SpecialtyModel;

                   if (data != null)
                   {
                       try
                       {
                           SelectedSpecialty = data;
                           var doctorList = await getDoctors();
                           // If any returned doctor is a favourite, only favourites are shown; for
                           // example, 5 doctors with 2 favourites show 2, and 5 with none show all
                           // 5.
                           var doctor = doctorList.FirstOrDefault(x => x.IsFavorite);
                           if (doctor != null)
                           {
                               doctorList = doctorList.Where(x => x.IsFavorite).ToList();
                               Doctors = new ObservableCollection<DoctorModel>(doctorList);
                           }
                           else
                           {
                               Doctors = new ObservableCollection<DoctorModel>(doctorList);
                           }
                       }
                       catch (SyveRio.Shared.HttpNotFoundException ex)
                       {

                           // HttpNotFoundException gets a fixed message in Arabic or English,
                           // chosen by Settings.IsArabic; any other exception shows its own
                           // Message. The same pattern repeats in the methods below.
                           AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
                       }

                       catch (Exception ex)
                       {
                           AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = ex.Message, Duration = 20500 });

                       }

                   }
               }
               catch
               {

               }
           });
        }
    }

    public ICommand SelectCommand
    {
        get
        {
            return new Microsoft.Maui.Controls.Command(async (args) =>
           {
               try
               {
                   var data = args as DoctorModel;

                   if (data != null)
                   {
                       // Runs on a background task. The Doctors assignment inside is posted to the
                       // main thread with BeginInvokeOnMainThread, and the task always returns
                       // true.
                       var result = await Task.Run(async () =>
                       {
                           // Reloads only when the doctor belongs to a different specialty than
                           // the current one; otherwise the current list is kept.
                           if (selectedSpecialty.Id != data.SpecialtyId)
                           {
                               // Assigns the field directly, so no property change is raised. If
                               // no specialty has that Id, this becomes null, getDoctors returns
                               // null, and Doctors keeps its old contents.
                               selectedSpecialty = Specialties.FirstOrDefault(x => x.Id == data.SpecialtyId);
                               var doctors = await getDoctors();
                               if (doctors != null)
                               {
                                   Device.BeginInvokeOnMainThread(() =>
                                  {
                                      Doctors = new ObservableCollection<DoctorModel>(doctors);
                                  });

                               }
                           }
                           return true;
                       });
                       if (result)
                       {
                           // The main-thread update of Doctors was queued but not awaited. This
                           // lookup waits 100 ms, is queued after it, and sets ScrolledDoctor to
                           // null if the doctor's Id is not in the list.
                           await Task.Run(async () =>
                           {
                               await Task.Delay(100);
                               Device.BeginInvokeOnMainThread(() =>
                               {
                                   ScrolledDoctor = Doctors.FirstOrDefault(x => data.Id == x.Id);
                               });
                           });
                       }
                   }
               }
               catch
               {

               }
           });
        }
    }

    public ICommand CheckCommand
    {
        get
        {
            return new Microsoft.Maui.Controls.Command(async (param) =>
            {
                try
                {
                    // Acts only when the parameter is a boxed int. It asks the service to store
                    // the opposite of the doctor's current IsFavorite, and does not change the
                    // local model here.
                    if (param is int id)
                    {
                        DoctorModel doctor = doctors.FirstOrDefault(x => x.Id == id);
                        await doctorService.UpdateFavoriteDoctor(id, !doctor.IsFavorite);
                    }
                }
                catch (SyveRio.Shared.HttpNotFoundException ex)
                {

                    AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
                }

                catch (Exception ex)
                {
                    AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = ex.Message, Duration = 20500 });
                }
                finally
                {
                    // Cleared after every run, whether the update succeeded or failed.
                    IsBusy = false;
                }
            });
        }
    }



    /// <summary>
    /// Passes null as the first filter and maps specialty Id 0, the all-doctors entry, to a null
    /// specialty filter. Returns null when no specialty is selected, when the service result is not
    /// an IList, or after an error toast.
    /// </summary>
    private async Task<IList<DoctorModel>> getDoctors()
    {
        try
        {
            if (selectedSpecialty != null)
            {
                var result = await doctorService.ReadDoctors(null, SelectedSpecialty.Id == 0 ? null : SelectedSpecialty.Id, DoctorSearch) as IList<DoctorModel>;
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
        catch (SyveRio.Shared.HttpNotFoundException ex)
        {

            AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
            return null;
        }
        catch (Exception ex)
        {
            AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = ex.Message, Duration = 20500 });

        }
        return null;
    }
    private async void fillData()
    {
        try
        {
            // Using as List means a result of any other collection type becomes null, and then no
            // specialties are shown.
            var result = await specialtyService.ReadSpecialties() as List<SpecialtyModel>;
            if (result != null)
            {
                // Gives the all-doctors entry Id 0 and the jeddah and riyadh branches; getDoctors
                // treats Id 0 as "no specialty filter".
                result.Insert(0, new SpecialtyModel { Id = 0, Name = Resources.Display.AllDoctors, Branch = new List<int> { (int)Branches.jeddah, (int)Branches.riyadh } });
                Specialties = new ObservableCollection<SpecialtyModel>(result);
                SelectedSpecialty = specialties[0];
                // Execute starts the async command without awaiting it, so fillData finishes
                // before the doctor list arrives.
                SelectedSpecialtyCommand?.Execute(selectedSpecialty);
            }
        }
        catch (SyveRio.Shared.HttpNotFoundException ex)
        {

            AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 });
        }

        catch (Exception ex)
        {
            AiForms.Dialogs.Toast.Instance.Show<Views.Dialogs.ToastPage>(new { Message = ex.Message, Duration = 20500 });

        }
        finally
        {
            // IsBusy is cleared on the main thread after every attempt; a doctor fetch started
            // above may still be running.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }
    }
}
