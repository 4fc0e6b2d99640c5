/*
 * Lists the visits of one chosen type for the signed-in user's family. The user can filter them by
 * patient, share a visit's report as a PDF, open a visit's details or start a booking with a
 * doctor. The constructor registers for a BrowseVisitType message, whose handler stores the type
 * in visitType, loads the family's visits in the background into familyVisits and Visits, and then
 * unregisters. ShareCommand and SelectedVisitCommand read visitType, which keeps its default until
 * that message arrives, and FilterCommand works only on the cached familyVisits. Background work
 * updates IsBusy through the main thread.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using VisitType = SyveRio.Shared.VisitType;
using SyveRio.Resources;
using SyveRio.Services.PdfService;
using SyveRio.Services.ReportService;
using SyveRio.Services.VisitService;
using SyveRio.Views;
using SyveRio.Views.Dialogs;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyveRio.ViewModels;

public class VisitViewModel : BaseViewModel
{
    #region Fields

    /// <summary>
    /// The services are resolved once, when the view model is constructed.
    /// </summary>
    private readonly IVisitService visitService = DependencyService.Get<IVisitService>();
    private readonly IReportService reportService = DependencyService.Get<IReportService>();
    private readonly IPdfService pdfService = DependencyService.Get<IPdfService>();
    /// <summary>
    /// Set by the BrowseVisitType handler and read by the share and detail commands.
    /// SelectedVisitCommand may also rewrite it.
    /// </summary>
    private VisitType visitType;
    private ObservableCollection<VisitModel> visits;
    /// <summary>
    /// Holds the full unfiltered result of the last load. FilterCommand derives Visits from it, so
    /// filtering never needs to call the service again.
    /// </summary>
    private List<VisitModel> familyVisits;
    private VisitModel selectedVisit;
    private List<string> familyNames;
    private bool isVisible;
    /// <summary>
    /// Starts as the Jeddah branch and is replaced by the doctor's first branch when a booking
    /// starts.
    /// </summary>
    private int selectedBranch = (int)Branches.jeddah;
    private bool showEmptyView;
    private ObservableCollection<DoctorModel> doctors;
    private DoctorModel selectedDoctor;

    #endregion Fields

    #region Properties

    /// <summary>
    /// Becomes false when no session token exists at load time. The constructor sets the field
    /// directly to true.
    /// </summary>
    public bool IsVisible
    {
        get
        {
            return isVisible;
        }
        set
        {
            SetProperty(ref isVisible, value);
        }
    }

    /// <summary>
    /// Starts with a single entry for the whole family.
    /// </summary>
    public List<string> FamilyNames
    {
        get { return familyNames; }
        set { SetProperty(ref familyNames, value); }
    }

    public ObservableCollection<VisitModel> Visits
    {
        get { return visits; }
        set { SetProperty(ref visits, value); }
    }

    /// <summary>
    /// True when a load returns no visits, so the view can show its empty state.
    /// </summary>
    public bool ShowEmptyView
    {
        get
        {
            return showEmptyView;
        }
        set
        {
            SetProperty(ref showEmptyView, value);
        }
    }

    public VisitModel SelectedVisit
    {
        get { return selectedVisit; }
        set { SetProperty(ref selectedVisit, value); }
    }

    public DoctorModel SelectedDoctor
    {
        get { return selectedDoctor; }
        set { SetProperty(ref selectedDoctor, value); }
    }

    #endregion Properties
    #region Commands

    /// <summary>
    /// Each read of this property builds a new Command, so bindings get a fresh instance every
    /// time.
    /// </summary>
    public ICommand FilterCommand
    {
        get
        {
            return new Command(
                        async (args) =>
                        {
                            // Arguments that are not a List<PatientDisplayModel> cast to null
                            // below and leave Visits unchanged.
                            if (args == null) return;
                            List<PatientDisplayModel> patients;

                            patients = args as List<PatientDisplayModel>;
                            // Before the first load finishes, familyVisits is null and filtering
                            // does nothing.
                            if (patients != null && familyVisits != null)
                            {
                                // Keeps each cached visit whose PatientId is among the selected
                                // patients' Ids. With patients {3, 7} and visits for patients 3, 5
                                // and 7, two visits remain, and an empty patient list leaves none.
                                IEnumerable<VisitModel> patientVisits = familyVisits.Where(x => patients.Select(y => y.Id).Contains(x.PatientId));
                                Visits = new ObservableCollection<VisitModel>(patientVisits);
                            }

                        });
        }
    }

    public ICommand ShareCommand
    {
        get
        {
            return new Command(args =>
            {
                // IsBusy blocks a second share from starting while one is still running.
                if (IsBusy) return;
                IsBusy = true;

                // The work runs on a thread-pool thread, so every IsBusy change and every toast
                // below is posted to the main thread.
                Task.Run(async () =>
                {
                    try
                    {
                        // Emergency visits get no report. The user sees a toast, and the command
                        // ends after clearing IsBusy.
                        if (visitType.Equals(VisitType.Emergency))
                        {
                            MainThread.BeginInvokeOnMainThread(() =>
                            {
                                Toast.Instance.Show<ToastPage>(new
                                {
                                    Message = $"{(Settings.IsArabic ? "لا يمكن مشاركة الملف في الوقت الحالي، لكن يمكنك الاطلاع على التفاصيل في الصفحة التالية." : "The file cannot be shared at the moment, but you can view the details on the next page.\n\n")}",
                                    Count = 20500
                                });
                            });
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                IsBusy = false;
                            });
                            return;
                        }
                        PermissionStatus statusWrite = await Permissions.CheckStatusAsync<Permissions.StorageWrite>();
                        PermissionStatus statusRead = await Permissions.CheckStatusAsync<Permissions.StorageRead>();
                        if (statusWrite != PermissionStatus.Granted && statusRead != PermissionStatus.Granted)
                        {
                            statusWrite = PermissionStatus.Granted;
                            statusRead = PermissionStatus.Granted;
                        }

                        if (statusWrite == PermissionStatus.Granted && statusRead == PermissionStatus.Granted)
                        {
                            if (args is VisitModel visit)
                            {
                                Shared.Enums.ReportType reportType = Shared.Enums.ReportType.NA;
                                // Maps each supported visit type to its report type. Any other
                                // type, such as referFriend, clears IsBusy and shares nothing.
                                switch (visitType)
                                {
                                    case VisitType.Visit:
                                        reportType = Shared.Enums.ReportType.VisitReport;
                                        break;
                                    case VisitType.DischargeSummary:
                                        reportType = Shared.Enums.ReportType.DischargeReport;
                                        break;
                                    case VisitType.Admission:
                                        reportType = Shared.Enums.ReportType.ADMISSION;
                                        break;
                                    case VisitType.Prescriptions:
                                        reportType = Shared.Enums.ReportType.PrescriptionReport;
                                        break;
                                    case VisitType.Billing:
                                        reportType = Shared.Enums.ReportType.BILLING;
                                        break;
                                    case VisitType.Radiology:
                                        reportType = Shared.Enums.ReportType.RadiologyReport;
                                        break;
                                    case VisitType.Laboratory:
                                        reportType = Shared.Enums.ReportType.LabReport;
                                        break;
                                    case VisitType.MedicalHistory:
                                        reportType = Shared.Enums.ReportType.MEDICALHISTORY;
                                        break;
                                    default:
                                        Device.BeginInvokeOnMainThread(() => IsBusy = false);
                                        return;
                                }
                                byte[] content = null;
                                // The report is fetched by report type, visit id and the visit's
                                // own Type value. A null result ends the share quietly.
                                content = await reportService.GetReportAsync(reportType, visit.VisitId, visit.Type);
                                if (content != null)
                                {
                                    // The saved PDF is named after the visit id, and SavePdf
                                    // returns the path that the share request points to.
                                    string fileName = visit.VisitId.ToString();
                                    var path = pdfService.SavePdf(fileName, content, false);

                                    // The share sheet must be opened on the main thread. IsBusy is
                                    // cleared only after the share request completes.
                                    await MainThread.InvokeOnMainThreadAsync(async () =>
                                    {
                                        // share as file
                                        await Share.RequestAsync(new ShareFileRequest
                                        {
                                            Title = visit.Service,
                                            File = new ShareFile(path)
                                        });
                                        IsBusy = false;
                                    });

                                }
                                else
                                {
                                    Device.BeginInvokeOnMainThread(() => IsBusy = false);
                                }
                            }
                        }
                    }
                    catch (Exception)
                    {
                        // Any failure while checking permissions, fetching, saving or sharing ends
                        // silently, with only IsBusy reset.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }

                });

            });
        }
    }

    #endregion Commands

    #region Constructor
    /// <summary>
    /// Registers the handler that performs the single load for this instance. The constructor
    /// itself only prepares defaults and the list of family names.
    /// </summary>
    public VisitViewModel()
    {
        try
        {
            isVisible = true;
            FamilyNames = new List<string>
            {
                Display.AllFamily
            };
            // Messages are delivered to this instance until the handler's finally block
            // unregisters it.
            WeakReferenceMessenger.Default.Register<BrowseVisitType>(this, async (r, m) =>
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });
                if (m.Value.Equals(null))
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                    return;
                }
                // visitType is stored before the background load starts, so the commands see the
                // new type even if the load fails.
                visitType = m.Value;
                // The page title comes from the visit type's resource text.
                Title = visitType.ToResource();
                Task.Run(async () =>
                {
                    try
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = true;
                        });
                        // Validate Logged in User
                        IsVisible = !string.IsNullOrEmpty(Settings.Token);
                        // Without a token, no visits are loaded, but the finally block still
                        // unregisters the handler and clears IsBusy.
                        if (!IsVisible) return;
                        // Each family member becomes a filter entry holding only the member's Id.
                        // A null FamilyList gives a null filter list.
                        var familyIds = Settings.FamilyList?.Select(x => new Shared.FilterModel { PatientId = x.Id }).ToList();

                        // The service result is cast to List<VisitModel>. A result of any other
                        // runtime type throws, and the general catch below shows the error toast.
                        familyVisits = (List<VisitModel>)await visitService.ReadVisits(visitType, familyIds, "");
                        Visits = new ObservableCollection<VisitModel>(familyVisits);
                        // The empty-state flag follows the count of the freshly loaded list.
                        if (Visits is not null && Visits.Count != 0)
                        {
                            ShowEmptyView = false;
                        }
                        else
                        {
                            ShowEmptyView = true;
                        }
                    }
                    catch (Shared.HttpValidationException) { return; }
                    catch (Shared.HttpNotFoundException)
                    {
                        Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<ToastPage>(new
                        {
                            Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                            Count = 20500
                        }));
                    }
                    catch (Exception)
                    {
                        Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<ToastPage>(new
                        {
                            Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                            Count = 20500
                        }));
                    }
                    finally
                    {
                        // Unregistering here means only the first BrowseVisitType message loads
                        // data into this instance, whether the load succeeded, failed or returned
                        // early.
                        WeakReferenceMessenger.Default.Unregister<BrowseVisitType>(this);
                        MainThread.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                });
            });
        }
        catch (Exception)
        {
            return;
        }
        finally
        {
            // This runs as soon as registration finishes, long before any message is handled.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });
        }
    }

    public ICommand SelectedVisitCommand
    {
        get
        {
            return new Command(
                        async (args) =>
                        {
                            try
                            {
                                if (args is VisitModel visit)
                                {
                                    try
                                    {
                                        // The service is asked for the visit's details first. Only
                                        // a true result opens the details, and false shows the
                                        // error toast.
                                        if (await visitService.ReadVisitDetails(visit.VisitId, visitType, visit.Type))
                                        {
                                            // Medical history, referFriend and prescriptions whose
                                            // Type is 2 open as a web page in the browser instead
                                            // of the in-app detail page.
                                            if (((visitType == VisitType.MedicalHistory || visitType == VisitType.referFriend) || (visitType == VisitType.Prescriptions && visit.Type is not null && visit.Type == 2)))
                                            {
                                                // A referFriend request is sent as MedicalHistory.
                                                // This also changes the shared visitType for every
                                                // later command.
                                                if (visitType == VisitType.referFriend) visitType = VisitType.MedicalHistory;
                                                IsBusy = true;
                                                // The type name and ids go on the query string. For
                                                // example, MedicalHistory with VisitId 42 and Type 1
                                                // appends
                                                // "&type=MedicalHistory&visitId=42&dataType=1".
                                                var url = $"{Settings.BaseUrl}/visitdetail/visitdetails?theme={Settings.ThemeName}&lanuage={Settings.Language}";
                                                url += $"&type={visitType}&visitId={visit.VisitId}";
                                                if (visit.Type is not null) url += $"&dataType={visit.Type.Value}";

                                                await Task.Delay(5000);
                                                await Launcher.OpenAsync(new Uri(url));
                                                IsBusy = false;

                                                return;
                                            }

                                            #region Prepare Model for Visit Details
                                            // The visit carries its type to the detail page inside
                                            // the VisitDetail message sent below.
                                            visit.VisitType = visitType;
                                            #endregion
                                            #region Move next page
                                            // Navigation is requested first, and then the visit is
                                            // sent as a VisitDetail message.
                                            navigationService.NavigateTo(typeof(VisitDetailPage), historyBehavior: HistoryBehavior.Default);
                                            WeakReferenceMessenger.Default.Send(new VisitDetail(visit));
                                            #endregion Move next page
                                        }
                                        else
                                        {
                                            Toast.Instance.Show<ToastPage>(new
                                            {
                                                Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                                                Count = 20500
                                            });
                                            Device.BeginInvokeOnMainThread(() =>
                                            {
                                                IsBusy = false;
                                            });
                                        }
                                    }
                                    catch
                                    {
                                        Device.BeginInvokeOnMainThread(() =>
                                        {
                                            IsBusy = false;
                                        });
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        });
        }
    }
    /// <summary>
    /// Starts a booking from a doctor id passed as the command argument.
    /// </summary>
    public ICommand BookAppointmentCommand
    {
        get
        {
            return new Command(
                        async (args) =>
                        {
                            try
                            {
                                // The argument must be an int Id found in Settings.DoctorList. A
                                // missing doctor, or a doctor with no branches, throws on the next
                                // line and is ignored by the empty catch.
                                var doctor = Settings.DoctorList.FirstOrDefault(t => t.Id == (int)args);
                                // The doctor's first listed branch becomes the selected branch.
                                selectedBranch = doctor.Branches[0];
                                navigationService.GoToAsync($"{PageNames.bookingdetail}");
                                // The branch and the doctor are sent after navigation to the
                                // booking detail page is requested, with the branch sent first.
                                WeakReferenceMessenger.Default.Send(new SelectBranch(selectedBranch));
                                WeakReferenceMessenger.Default.Send(new BookAppointment(doctor));
                            }
                            catch (Exception)
                            {
                            }
                        });
        }
    }
    #endregion
}
