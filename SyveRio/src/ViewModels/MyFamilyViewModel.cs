/*
 * Backs the family members page. When the user is logged in, opening the page loads patient
 * details from IFamilyService on a background task into PatientDetails; otherwise it navigates to
 * login. If the stored family list has no main member, IsVisible turns false, the list shrinks to
 * the first family member's details, and DeleteMemberCommand refuses to delete. Deleting asks for
 * confirmation through a modal dialog and WeakReferenceMessenger messages, then removes the
 * patient from both PatientDetails and Settings.FamilyList when the service reports success.
 */
using System.Collections.ObjectModel;
using System.Windows.Input;
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Resources;
using SyveRio.Services.FamilyService;
using SyveRio.Shared;
using SyveRio.Validations;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;

namespace SyveRio.ViewModels;

public class MyFamilyViewModel : BaseViewModel
{
    /// <summary>
    /// Resolved once per view model instance through the MAUI DependencyService when the field
    /// initializer runs.
    /// </summary>
    IFamilyService familyService = DependencyService.Get<IFamilyService>();
    /// <summary>
    /// Starts true; OnAppearingCommand sets it false when no family member is marked IsMain, and
    /// DeleteMemberCommand checks it before anything else.
    /// </summary>
    private bool isVisible = true;
    private ValidatableObject<decimal?> amount;
    public ValidatableObject<decimal?> Amount
    {
        get => amount;
        set => SetProperty(ref amount, value);
    }
    public bool IsVisible
    {
        get => isVisible;
        set => SetProperty(ref isVisible, value);
    }

    private ObservableCollection<PatientDetailsModel> patientDetails;
    public ObservableCollection<PatientDetailsModel> PatientDetails
    {
        get => patientDetails;
        set => SetProperty(ref patientDetails, value);
    }

    public MyFamilyViewModel()
    {

    }

    private bool confirmValue;

    /// <summary>
    /// Each read of an expression-bodied command property builds a new Command. Here the back
    /// action opens the flyout, and any exception from Shell is swallowed.
    /// </summary>
    public ICommand BackButtonCommand => new Command(() =>
    {
        try
        {
            Shell.Current.FlyoutIsPresented = true;
        }
        catch { }
    });

    public ICommand ValidateCommand => new Command(async () =>
    {
        await Shell.Current.GoToAsync(nameof(PageNames.validate));
    });

    public bool Validate()
    {
        try
        {
            return false;
        }
        catch
        {
            return false;
        }

    }

    /// <summary>
    /// The load runs on Task.Run without being awaited, so the command returns at once and
    /// PatientDetails is assigned later from the worker thread.
    /// </summary>
    public ICommand OnAppearingCommand => new Command(async () =>
    {
        if (Settings.IsLoggedIn == true)
        {
            _ = Task.Run(async () =>
            {
                try
                {
                    var details = await familyService.ReadPatientDetails();
                    // A result that is not an IEnumerable of PatientDetailsModel leaves
                    // PatientDetails unchanged.
                    if (details is IEnumerable<PatientDetailsModel> list)
                    {
                        PatientDetails = new ObservableCollection<PatientDetailsModel>(list);
                        try
                        {
                            var currentPatient = Settings.FamilyList.FirstOrDefault(x => x.IsMain);
                            if (currentPatient == null)
                            {
                                IsVisible = false;
                                currentPatient = Settings.FamilyList.FirstOrDefault();
                                var data = PatientDetails.FirstOrDefault(x => x.PatientId == currentPatient.Id);
                                PatientDetails = new ObservableCollection<PatientDetailsModel>(new List<PatientDetailsModel> { data });
                            }
                        }
                        catch { }
                    }
                }
                catch (HttpNotFoundException)
                {
                    // Only a not-found HTTP error shows a toast, chosen in Arabic or English by
                    // Settings.IsArabic and shown for 20500 ms. It is marshalled to the main
                    // thread because this code runs on the worker.
                    Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Duration = 20500 }));
                }
                finally
                {
                    IsBusy = false;
                }
            });
        }
        else
        {
            await Shell.Current.GoToAsync(nameof(PageNames.login));
            // Navigation to login is awaited first; the message then carries this page's name as
            // the one to return to.
            WeakReferenceMessenger.Default.Send(new ShellNavigateBack(PageNames.myfamily)); ;
        }
    });

    public ICommand DeleteMemberCommand => new Command<object>(async input =>
    {
        try
        {
            // IsVisible false means the list was narrowed to a single non-main member, so deletion
            // is refused with a toast.
            if (IsVisible == false)
            {
                Toast.Instance.Show<ToastPage>(new { Message = Display.Deletionfailed, Duration = 2500 });
                return;
            }
            // Only an int parameter is acted on; any other input does nothing.
            if (input is int patientId)
            {
                MainThread.BeginInvokeOnMainThread(async () =>
                {
                    var data = new Dictionary<string, string>() { { "Title", "" }, { "CancelText", Display.No }, { "Message", Display.ConfirmMemberCancelation } };
                    // Every open modal is popped first so the confirmation dialog is the only one
                    // on the stack.
                    if (Shell.Current.Navigation.ModalStack.Count > 0)
                    {
                        while (Shell.Current.Navigation.ModalStack.Count > 0)
                            await Shell.Current.Navigation.PopModalAsync();
                    }
                    var confirmView = new ConfirmDialogView();
                    Microsoft.Maui.Controls.Device.BeginInvokeOnMainThread(async () =>
                    {
                        await Shell.Current.Navigation.PushModalAsync(confirmView);
                        // The dialog parameters are sent only after the push finishes, with an
                        // empty title plus the localized No and confirmation texts.
                        WeakReferenceMessenger.Default.Send(new DialogParameters(data));
                    });
                });
                // Unregistering before registering keeps a single ConfirmDialog handler, so
                // repeated taps delete only the latest patientId once rather than once per tap;
                // the handler removes itself once answered and deletes only on OK.
                WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
                WeakReferenceMessenger.Default.Register<ConfirmDialog>(this, (r, m) =>
                {
                    WeakReferenceMessenger.Default.Unregister<ConfirmDialog>(this);
                    if (m.Value != PopupMessageDialogResult.OK)
                        return;
                    MainThread.BeginInvokeOnMainThread(async () =>
                    {
                        try
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsBusy = true;
                            });
                            // On a false result nothing changes locally and no toast appears.
                            bool succeeded = await familyService.DeletePatient(patientId);
                            if (succeeded)
                            {
                                PatientDetails.Remove(PatientDetails.Where(x => x.PatientId == patientId).FirstOrDefault());
                                // The family list is read, edited and written back so the change
                                // goes through the Settings setter. A patientId missing from
                                // either list makes that Remove call pass null and remove nothing.
                                var familyList = Settings.FamilyList;
                                familyList.Remove(familyList.Where(x => x.Id == patientId).FirstOrDefault());
                                Settings.FamilyList = familyList;

                                Toast.Instance.Show<ToastPage>(new { Message = Display.SuccessfullyDeleteMember, Duration = 1500 });
                            }
                        }
                        catch { }
                        finally
                        {
                            // IsBusy is reset on the main thread even when the delete throws or
                            // reports failure.
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsBusy = false;
                            });
                        }
                    });
                });
            }

        }
        catch { }
    });
}
