/*
 * Shows one record. It receives its VisitModel in a VisitDetail message and keeps listening, so
 * each later message replaces the record and its source. Vision measurements get HTML from the
 * visit service in an HtmlWebViewSource. Every other kind gets a URL to the server's detail page.
 * ShowAI turns true once either source is set. Share maps the kind to a report type and saves the
 * report as a PDF. The AI command takes the page's HTML, strips the tags, posts the text, opens
 * AIPopUp and then sends it the dialog data.
 */
using System.Net;
using System.Text.RegularExpressions;
using System.Windows.Input;
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.PdfService;
using SyveRio.Services.ReportService;
using SyveRio.Services.RequestService;
using SyveRio.Services.VisitService;
using SyveRio.Shared;
using SyveRio.Shared.Enums;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using VisitModel = SyveRio.Models.VisitModel;

namespace SyveRio.ViewModels;

/// <summary>
/// One record's details: the header of the visit that a VisitDetail message brings, its report as a
/// web page (vision measurements as the HTML the server gives), sharing it as PDF and having AI
/// explain it.
/// </summary>
public class VisitDetailViewModel : BaseViewModel
{
    private readonly IVisitService visitService = DependencyService.Get<IVisitService>();
    private readonly IReportService reportService = DependencyService.Get<IReportService>();
    private readonly IPdfService pdfService = DependencyService.Get<IPdfService>();
    private readonly IRequestService requestService = DependencyService.Get<IRequestService>();
    private VisitModel visit;
    private string navigationUrl;
    private HtmlWebViewSource navigationUrlVision;
    private bool isShowVision;
    private bool showAI;

    public VisitDetailViewModel()
    {
        // Unlike the sign-up view models, this one never unregisters, so every VisitDetail
        // replaces what is shown.
        WeakReferenceMessenger.Default.Register<VisitDetail>(this, async (r, m) =>
        {
            Visit = m.Value;
            Title = Visit.VisitType.ToResource();
            // Picks both the source the view shows and the HTML the AI command reads.
            IsShowVision = Visit.VisitType == VisitType.VisionMeasurement;
            if (IsShowVision)
            {
                try
                {
                    NavigationUrlVision = new HtmlWebViewSource { Html = await visitService.ReadVisionDetails(Visit.VisitId, Visit.VisitType) };
                }
                catch (Exception)
                {
                    // On failure NavigationUrlVision keeps its previous value (null the first
                    // time), and the return skips setting ShowAI.
                    return;
                }
            }
            else
            {
                // Example: a Laboratory record with VisitId 42 and no Type gives
                // …/visitdetail/visitdetails?theme=…&lanuage=…&type=Laboratory&visitId=42.
                var url = $"{Settings.BaseUrl}/visitdetail/visitdetails?theme={Settings.ThemeName}&lanuage={Settings.Language}";
                url += $"&type={Visit.VisitType}&visitId={Visit.VisitId}";
                // The dataType parameter is added only when Type has a value.
                if (Visit.Type is not null) url += $"&dataType={Visit.Type.Value}";
                NavigationUrl = url;
            }
            ShowAI = true;
        });
    }

    public VisitModel Visit
    {
        get => visit;
        set => SetProperty(ref visit, value);
    }

    public string NavigationUrl
    {
        get => navigationUrl;
        set => SetProperty(ref navigationUrl, value);
    }

    public HtmlWebViewSource NavigationUrlVision
    {
        get => navigationUrlVision;
        set => SetProperty(ref navigationUrlVision, value);
    }

    public bool IsShowVision
    {
        get => isShowVision;
        set => SetProperty(ref isShowVision, value);
    }

    public bool ShowAI
    {
        get => showAI;
        set => SetProperty(ref showAI, value);
    }

    /// <summary>
    /// Page-load events from the web view drive IsBusy, so the busy indicator covers the server
    /// page while it loads.
    /// </summary>
    public ICommand OnNavigationStartedCommand => new Command(() => IsBusy = true);

    public ICommand OnNavigationCompletedCommand => new Command(() => IsBusy = false);

    /// <summary>
    /// Downloads the record's report, saves it as a PDF named after the visit and hands it to the
    /// share sheet. Kinds that have no report are not shared.
    /// </summary>
    public ICommand ShareCommand => new Command(async () =>
    {
        // A null Visit gives null, which falls to NA. VisionMeasurement is not mapped either, so
        // vision records are never shared.
        var reportType = Visit?.VisitType switch
        {
            VisitType.Visit => ReportType.VisitReport,
            VisitType.DischargeSummary => ReportType.DischargeReport,
            VisitType.Admission => ReportType.ADMISSION,
            VisitType.Prescriptions => ReportType.PrescriptionReport,
            VisitType.Billing => ReportType.BILLING,
            VisitType.Radiology => ReportType.RadiologyReport,
            VisitType.Laboratory => ReportType.LabReport,
            VisitType.MedicalHistory => ReportType.MEDICALHISTORY,
            _ => ReportType.NA
        };
        // Kinds without a report end the command without a message.
        if (reportType == ReportType.NA) return;
        try
        {
            // Any failure in the download, the save or the share sheet ends in the generic error
            // toast.
            var content = await reportService.GetReportAsync(reportType, Visit.VisitId, Visit.Type);
            var path = pdfService.SavePdf(Visit.VisitId, content, false);
            await Share.RequestAsync(new ShareFileRequest
            {
                Title = Visit.Service,
                File = new ShareFile(path)
            });
        }
        catch (Exception)
        {
            Toast.Instance.Show<ToastPage>(new
            {
                Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                Count = 20500
            });
        }
    });

    /// <summary>
    /// Sends the report's text to the AI and shows its answer in a dialog, which offers booking with
    /// the record's doctor when the doctor is known. "1" asks for the answer in English, "2" in
    /// Arabic.
    /// </summary>
    public ICommand ConvertURLtoTextCommand => new Command<string>(async parameter =>
    {
        // Any parameter other than "2", null included, gives English.
        var language = parameter == "2" ? LanguageType.Arabic : LanguageType.English;
        try
        {
            // Vision records reuse the stored HTML; other kinds download the page again from
            // NavigationUrl. If that URL is null the call throws, and the generic catch below
            // handles it.
            var html = IsShowVision ? NavigationUrlVision?.Html : await new HttpClient().GetStringAsync(NavigationUrl);
            // Tags become spaces so that text from neighbouring elements does not merge. Decoding
            // comes after stripping, so encoded "&lt;" text is not taken for a tag. Example:
            // "<p>Hb&amp;Hct</p>" gives " Hb&Hct ".
            var text = WebUtility.HtmlDecode(Regex.Replace(html ?? "", "<[^>]+>", " "));
            var answer = await requestService.PostAsync<ChatParameterModel, string>($"{Settings.BaseUrl}/api/ai/explain?language={language}",
                new ChatParameterModel { userInput = text }, Settings.Token);

            // The doctor's ID travels as "Parameter", for the popup's booking offer.
            var data = new Dictionary<string, string>
            {
                { "Message", answer },
                { "Parameter", Visit.DoctorId.ToString() },
                { "Language", language.ToString() }
            };
            var doctor = Settings.DoctorList?.FirstOrDefault(t => t.Id == Visit.DoctorId);
            // Branch is added only when DoctorList holds the doctor with at least one branch; a
            // null list or an unknown doctor gives no branch.
            if (doctor?.Branches.Count > 0) data.Add("Branch", doctor.Branches[0].ToString());
            // The popup is pushed before the message is sent, so it can receive the data.
            await MainThread.InvokeOnMainThreadAsync(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(new AIPopUp());
                WeakReferenceMessenger.Default.Send(new DialogParameters(data));
            });
        }
        catch (HttpValidationException ex)
        {
            // Only the first server error is shown; other failures get the generic toast.
            Toast.Instance.Show<ToastPage>(new { Message = ex.Errors[0].Error, Duration = 2500 });
        }
        catch (Exception)
        {
            Toast.Instance.Show<ToastPage>(new
            {
                Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.",
                Count = 20500
            });
        }
    });
}
