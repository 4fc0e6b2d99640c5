/*
 * Loads the sick leaves of every member in Settings.FamilyList once, on a background task the
 * constructor starts, and keeps them in familySickLeaves. The filter command always rebuilds the
 * bound SickLeaves from that full list, not from what is shown, so widening the selection brings
 * entries back. Sharing downloads the report and saves it as a PDF before opening the share sheet.
 * Requesting a submission uploads by visit ID and marks the entry as submitted. IsBusy is shared:
 * the load sets it, and both Share and RequestReport return without acting while it is true.
 */
using AiForms.Dialogs;
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.PdfService;
using SyveRio.Services.ReportService;
using SyveRio.Services.SickLeaveService;
using SyveRio.Shared;
using SyveRio.Views.Dialogs;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyveRio.ViewModels;

/// <summary>
/// Lists the family's sick leaves. familySickLeaves keeps the full loaded list, and SickLeaves is
/// the filtered copy the view binds to.
/// </summary>
public class SickLeaveViewModel : BaseViewModel
{
    #region Fields

    private readonly ISickLeaveService sickLeaveService = DependencyService.Get<ISickLeaveService>();
    private readonly IReportService reportService = DependencyService.Get<IReportService>();
    private readonly IPdfService pdfService = DependencyService.Get<IPdfService>();
    private ObservableCollection<SickLeaveModel> sickLeaves;
    /// <summary>
    /// Stays null when there is no token or when the load fails before assignment, so FilterCommand
    /// ignores any selection made then.
    /// </summary>
    private List<SickLeaveModel> familySickLeaves;
    private bool showEmptyView;

    #endregion Fields

    #region Properties

    public ObservableCollection<SickLeaveModel> SickLeaves
    {
        get { return sickLeaves; }
        set { SetProperty(ref sickLeaves, value); }
    }

    public bool ShowEmptyView
    {
        get { return showEmptyView; }
        set { SetProperty(ref showEmptyView, value); }
    }

    #endregion Properties

    #region Constructor

    public SickLeaveViewModel()
    {
        Title = Display.SickLeave;
        // The load runs off the UI thread, so the constructor returns at once; only IsBusy is set
        // through the main thread.
        Task.Run(async () =>
        {
            try
            {
                MainThread.BeginInvokeOnMainThread(() => IsBusy = true);
                // With no token nothing is loaded: SickLeaves stays null, ShowEmptyView stays
                // false, and finally still clears IsBusy.
                if (string.IsNullOrEmpty(Settings.Token)) return;
                // A null FamilyList gives null familyIds, which is passed to ReadSickLeave as it
                // is.
                var familyIds = Settings.FamilyList?.Select(x => new FilterModel { PatientId = x.Id }).ToList();
                // An item that is not a SickLeaveModel makes Cast throw; the catch below turns
                // that into the empty view and the error toast.
                familySickLeaves = (await sickLeaveService.ReadSickLeave(familyIds)).Cast<SickLeaveModel>().ToList();
                SickLeaves = new ObservableCollection<SickLeaveModel>(familySickLeaves);
                ShowEmptyView = SickLeaves.Count == 0;
            }
            catch (Exception)
            {
                ShowEmptyView = true;
                Toast.Instance.Show<ToastPage>(new
                {
                    Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                    Count = 20500
                });
            }
            finally
            {
                MainThread.BeginInvokeOnMainThread(() => IsBusy = false);
            }
        });
    }

    #endregion Constructor

    #region Commands

    /// <summary>
    /// Takes the selected family members as a List&lt;PatientDisplayModel&gt; from the family filter.
    /// </summary>
    public ICommand FilterCommand => new Command(args =>
    {
        // Any other argument type changes nothing. An empty selection gives an empty list and
        // shows the empty view.
        if (args is List<PatientDisplayModel> patients && familySickLeaves != null)
        {
            // Example: selected patients with Ids 5 and 7 over entries with PatientIds 5, 6 and 7
            // keep the two entries for 5 and 7.
            SickLeaves = new ObservableCollection<SickLeaveModel>(familySickLeaves.Where(x => patients.Select(y => y.Id).Contains(x.PatientId)));
            ShowEmptyView = SickLeaves.Count == 0;
        }
    });

    /// <summary>
    /// Downloads the sick leave's certificate as a PDF and hands it to the share sheet.
    /// </summary>
    public ICommand ShareCommand => new Command(async args =>
    {
        // Also blocks sharing while the initial load still holds IsBusy.
        if (IsBusy || args is not SickLeaveModel sickLeave) return;
        IsBusy = true;
        try
        {
            var content = await reportService.GetReportAsync(Shared.Enums.ReportType.SickLeaveReport, sickLeave.VisitId, sickLeave.Type);
            // A null report ends the command without a message; failures in the download, save or
            // share are swallowed, and finally clears IsBusy.
            if (content != null)
            {
                var path = pdfService.SavePdf(sickLeave.VisitId, content, false);
                await Share.RequestAsync(new ShareFileRequest
                {
                    Title = sickLeave.Service,
                    File = new ShareFile(path)
                });
            }
        }
        catch (Exception)
        {
        }
        finally
        {
            IsBusy = false;
        }
    });

    /// <summary>
    /// After the person confirms, asks the hospital to submit the sick leave and shows its answer.
    /// </summary>
    public ICommand RequestReportCommand => new Command(async args =>
    {
        if (IsBusy || args is not SickLeaveModel sickLeave) return;
        // The message reads "{Patient}: {from} - {to}", with dates in the current culture's short
        // format; declining ends the command before IsBusy is set.
        if (!await Application.Current.MainPage.DisplayAlert(Display.RequestToSubmitSickLeave, $"{sickLeave.Patient}: {sickLeave.FromDate:d} - {sickLeave.ToDate:d}", Display.Confirm, Display.No))
            return;
        IsBusy = true;
        try
        {
            // A VisitId that is not an integer makes int.Parse throw, which ends in the generic
            // error toast.
            var response = await sickLeaveService.UploadSickLeave(int.Parse(sickLeave.VisitId));
            if (response.Status)
            {
                // The entry is marked only when Status is true, but the server's message is shown
                // in both cases.
                sickLeave.Submitted = 1;
                // The model raises no change, so the cards are built again from a new list.
                SickLeaves = new ObservableCollection<SickLeaveModel>(SickLeaves);
            }
            Toast.Instance.Show<ToastPage>(new { Message = response.Message, Count = 20500 });
        }
        catch (Exception)
        {
            Toast.Instance.Show<ToastPage>(new
            {
                Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                Count = 20500
            });
        }
        finally
        {
            IsBusy = false;
        }
    });

    #endregion Commands
}
