/*
 * Shows a family's lab results and plots one test's values over time. On construction, a
 * background task takes the main member(s) from Settings.FamilyList and runs FilterCommand with
 * them. FilterCommand fetches their lab results, clears any earlier details and chart, and fills
 * LabResults. When the view sets SelectedLabResult and runs LabResultSelectedCommand, that
 * result's details are listed newest first and drawn oldest first as a Microcharts line chart. Its
 * colors follow Settings.ThemeName. SelectedLabResult must be set before LabResultSelectedCommand
 * runs, because the command reads only that property and ignores its argument.
 */
using Microcharts;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SkiaSharp;
using SyveRio.Helpers;
using SyveRio.Services.VisitService;
using SyveRio.Models;
using SyveRio.Shared;
using SyveRio.Views;
using SyveRio.Views.Dialogs;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    public class LabChartsViewModel : BaseViewModel
    {

        private LineChart lineChart;
        /// <summary>
        /// Holds the current chart's data (patient).
        /// </summary>
        public LineChart LineChart
        {
            get => lineChart; 
            set => SetProperty(ref lineChart , value);
        }

        private ObservableCollection<LabResult> labResults;
        public ObservableCollection<LabResult> LabResults { 
            get => labResults; 
            set => SetProperty(ref labResults , value);
        }

        private ObservableCollection<LabResultDetail> labResultDetails; 
        public ObservableCollection<LabResultDetail> LabResultDetails
        {
            get  => labResultDetails;
            set => SetProperty(ref labResultDetails , value);
        }
        public LabResult SelectedLabResult { get; set; } 
        /// <summary>
        /// Results holds the last fetched list. LabResults is a new observable collection built
        /// from it on each filter.
        /// </summary>
        private IList<LabResult> Results; 
        /// <summary>
        /// Instance of DependencyService for LabCharts.
        /// </summary>
        private IVisitService visitService = DependencyService.Get<IVisitService>();

        public LabChartsViewModel()
        {
            try
            {
                // The task is started but not awaited. An exception thrown inside it does not
                // reach these catch blocks, which cover only the call that starts the task.
                Task.Run(() =>
                {

                    // Only members marked IsMain become PatientDisplayModel entries. FilterCommand
                    // then keeps just those whose IsSelected is true when it builds its query.
                    var patients = Settings.FamilyList.Where(x=>x.IsMain).Select(x=>new PatientDisplayModel(x)).ToList();
                    FilterCommand.Execute(patients);
                });
            }
            catch (HttpNotFoundException)
            {
                AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new { Message = $"{(Settings.IsArabic ? $"حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : $"Something went wrong, please try later so we will fix it as soon as possible.")}", Duration = 20500 });
            }
            catch (Exception ex)
            {
                AiForms.Dialogs.Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Duration = 20500 });
            }
        }
        /// <summary>
        /// Async command to filter records for the selected family member.
        /// </summary>
        public ICommand FilterCommand => new Command(async (args)=>
        {
            try
            {
                // A null argument returns early and leaves the current results and chart
                // unchanged.
                if (args == null) return;
                if (args is List<PatientDisplayModel> patients)
                {
                    // There is one FilterModel per selected patient id. If no patient is selected,
                    // the result is an empty list rather than null.
                    var filter = patients?.Where(x => x.IsSelected)?.Select(x => new FilterModel { PatientId = x.Id })?.ToList();
                    var results = await visitService.ReadLabResults(filter);
                    // This cast needs the service result to implement IList<LabResult>. If it does
                    // not, the bare catch swallows the cast error and the previous LabResults
                    // stay.
                    Results = (IList<LabResult>)results;
                    // Details and chart are cleared before LabResults is replaced, so a chart for
                    // the earlier selection is not shown next to the new list.
                    LabResultDetails = null;
                    LineChart = null;
                    LabResults = new ObservableCollection<LabResult>(Results);
                }
            }
            catch { }
        });

        public ICommand LabResultSelectedCommand => new Command(async (args) =>
        {

            // IsBusy is set through the main thread, and the finally block clears it the same way
            // on every path, including when nothing is selected.
            Device.BeginInvokeOnMainThread(()=>{
                IsBusy = true;
            });
            try
            {
                if (SelectedLabResult != null)
                {
                    // The details list is sorted newest first for display. The chart below
                    // re-sorts it oldest first.
                    LabResultDetails = new ObservableCollection<LabResultDetail>(SelectedLabResult.LabResultDetails.OrderByDescending(x => x.Date));
                    var points = new List<ChartEntry>();
                    // Points are added in ascending date order so the line runs from oldest to
                    // newest. For example, details dated 3 Jan, 10 Feb and 5 Mar become three
                    // points labelled "03/01", "10/02" and "05/03".
                    foreach (var item in LabResultDetails.OrderBy(x => x.Date))
                    {
                        // float.Parse uses the current culture. If any Result is not a number, it
                        // throws, the catch skips the rest, and LineChart keeps its earlier value
                        // while LabResultDetails already shows the new list.
                        points.Add(new ChartEntry(float.Parse(item.Result))
                        {
                            ValueLabelColor = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") : SKColor.Parse("#cbced4"),
                            Color = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") : SKColor.Parse("#d1e05c"),
                            TextColor = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") : SKColor.Parse("#cbced4"),
                            ValueLabel = item.Result.ToString(),
                            Label = item.Date.ToString("dd/MM")
                        });
                    }
                    // The TimeSpan(long) constructor counts ticks, so 9000 ticks is 0.9
                    // milliseconds.
                    LineChart = new LineChart
                    {
                        Entries = points,
                        BackgroundColor = Settings.ThemeName == "light" ? SKColor.Parse("#ffffff") : SKColor.Parse("#2f3b52"),
                        AnimationDuration = new TimeSpan(9000),
                        AnimationProgress = 6000f,
                        LineSize = 15,
                        PointSize = 20f,
                        LineMode = LineMode.Straight,
                        LabelTextSize = 25f,
                        PointMode = PointMode.Square,
                        LabelOrientation = Orientation.Horizontal
                    };
                }
            }
            catch
            {

            }
            finally
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });
            }
        });

    }
}
