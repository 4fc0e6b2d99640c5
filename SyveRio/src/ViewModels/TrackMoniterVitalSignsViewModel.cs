/*
 * Shows one family member's vital-sign history as a chart and lets the user switch which member is
 * shown. A NavigationArgs or VitalNavigation message sets the vital code or codes to show and
 * calls FillData. FillData rebuilds the family list, picks a default member, fetches that member's
 * readings from the monitor service and keeps only readings whose VitalCode matches Code or
 * CodeSec. FillDataLineChart then turns the kept readings into a two-series MultiLinesChart for
 * code 4520, or a single LineChart for any other code. FilterCommand repeats the fetch, filter and
 * chart steps for a tapped member, using the Code and CodeSec already stored.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using Microcharts;
using SkiaSharp;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.MonitorVitalSignsService;
using SyveRio.Shared;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Color = Microsoft.Maui.Graphics.Color;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Code and CodeSec decide which readings survive filtering, and PatientId names the member
    /// whose readings are fetched. The message handlers write these values and both FillData and
    /// FilterCommand read them, so they must be set before a member is tapped.
    /// </summary>
    public class TrackMoniterVitalSignsViewModel : BaseViewModel
    {
        public bool fmailySelected;
        /// <summary>
        /// The service is resolved once, when the instance is created. It is the only source of
        /// readings for both FillData and FilterCommand, and each call asks it for a single patient
        /// id.
        /// </summary>
        private readonly IMonitorVitalSignsService monitorVitalSigns = DependencyService.Get<IMonitorVitalSignsService>();

        private List<PatientDisplayModel> family;

        /// <summary>
        /// Nothing in this class assigns this field, so SelectPatientCommand reaches it only
        /// through a null-conditional call.
        /// </summary>
        public ICommand SelectPatientsCommand;

        public bool FmailySelected
        {
            get => fmailySelected;
            set => SetProperty(ref fmailySelected, value);
        }

        public List<PatientDisplayModel> Family
        {
            get { return family; }
            set
            {
                SetProperty(ref family, value);
            }
        }

        /// <summary>
        /// The default "SelectTime" matches the initial true of IsTimeSelectionVisible, so the
        /// starting state is the one ToggleOptionCommand would produce for "SelectTime".
        /// </summary>
        private string _selectedOption = "SelectTime"; // Default option
        public string SelectedOption
        {
            get => _selectedOption;
            set => SetProperty(ref _selectedOption, value);
        }

        private bool _isTimeSelectionVisible = true;
        public bool IsDoctorInfoVisible
        {
            get => _isDoctorInfoVisible;
            set => SetProperty(ref _isDoctorInfoVisible, value);
        }

        public bool IsTimeSelectionVisible
        {
            get => _isTimeSelectionVisible;
            set => SetProperty(ref _isTimeSelectionVisible, value);
        }

        private bool _isDoctorInfoVisible;

        /// <summary>
        /// Both visibility flags come from the one string, so at most one panel is visible. For
        /// example, "DoctorInfo" hides the time panel and shows the doctor panel, while any other
        /// string besides "SelectTime" hides both. Each read of the property returns a new Command.
        /// </summary>
        public Command<string> ToggleOptionCommand => new Command<string>(selectedOption =>
        {
            SelectedOption = selectedOption;
            IsTimeSelectionVisible = selectedOption == "SelectTime";
            IsDoctorInfoVisible = selectedOption == "DoctorInfo";
        });

        private ObservableCollection<PatientMonitorVitalsModel> vitalSigns;
        public ObservableCollection<PatientMonitorVitalsModel> VitalSigns
        {
            get
            {
                return vitalSigns;
            }

            set
            {
                SetProperty(ref vitalSigns, value);
            }
        }

        private MultiLinesChart multiLinesChart;
        /// <summary>
        /// Unlike the other setters, this one raises PropertyChanged on every assignment, even when
        /// the same chart instance is assigned again.
        /// </summary>
        public MultiLinesChart MultiLinesChart
        {
            get { return multiLinesChart; }
            set
            {
                multiLinesChart = value;
                OnPropertyChanged("MultiLinesChart");
            }
        }

        private LineChart lineChart;

        public LineChart LineChart
        {
            get { return lineChart; }
            set
            {
                SetProperty(ref lineChart, value);
            }
        }

        private int patientId;

        public int PatientId
        {
            get { return patientId; }
            set
            {
                SetProperty(ref patientId, value);
            }
        }

        /// <summary>
        /// Only the NavigationArgs branch for 21 sets this to true; the constructor sets it to
        /// false.
        /// </summary>
        private bool showMultiLinesChartChart;

        public bool ShowMultiLinesChartChart
        {
            get { return showMultiLinesChartChart; }
            set
            {
                SetProperty(ref showMultiLinesChartChart, value);
            }
        }

        /// <summary>
        /// Code is the primary vital code. It filters the readings, and FillDataLineChart checks it
        /// for 4520 to choose the two-series chart.
        /// </summary>
        private int code;

        public int Code
        {
            get { return code; }
            set
            {
                SetProperty(ref code, value);
            }
        }

        /// <summary>
        /// CodeSec is the second vital code. A value of 0 means there is none, and filtering then
        /// keeps only readings matching Code.
        /// </summary>
        private int codeSec;

        public int CodeSec
        {
            get { return codeSec; }
            set
            {
                SetProperty(ref codeSec, value);
            }
        }

        /// <summary>
        /// FilterCommand stores its last fetched and filtered list here. FillData uses its own
        /// local variable with the same name instead.
        /// </summary>
        private IList<PatientMonitorVitalsModel> Results;

        public TrackMoniterVitalSignsViewModel()
        {
            ShowMultiLinesChartChart = false;
            Title = Display.OurDoctors;

            // The IsBusy reset is queued on the main thread, so it runs after the constructor
            // returns.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsBusy = false;
            });

            #region Navigation Values
            // The IsRegistered check stops a second registration for this instance;
            // WeakReferenceMessenger throws if the same recipient registers twice for one message
            // type.
            if (!WeakReferenceMessenger.Default.IsRegistered<NavigationArgs>(this))
            {
                // Each branch compares the boxed payload with an int, so it matches only when
                // Value is an int equal to 20, 21, 22 or 23. Any other payload sets nothing and
                // calls nothing, but the handler still unregisters.
                WeakReferenceMessenger.Default.Register<NavigationArgs>(this, (r, m) =>
                {
                    // Initialize ViewModel from message payload
                    if ((m.Value as object).Equals(20))
                    {
                        Title = Display.BloodSugar;
                        Code = 1678;
                        // CodeSec is left as it is here; while it is still 0, FillData keeps only
                        // readings with code 1678.
                        FillData(Code, 0);
                    }
                    else if ((m.Value as object).Equals(21))
                    {
                        Title = Display.BloodPressure;
                        Code = 4520;
                        CodeSec = 4521;
                        ShowMultiLinesChartChart = true;
                        // Passing both codes makes the filter keep readings of either code, and
                        // FillDataLineChart splits them into two series because Code is 4520.
                        FillData(Code, CodeSec);

                    }
                    else if ((m.Value as object).Equals(22))
                    {
                        Title = Display.Weight;
                        Code = 1685;
                        // This passes the current CodeSec; while it is still 0, only readings
                        // matching Code are kept.
                        FillData(Code, CodeSec);
                    }
                    else if ((m.Value as object).Equals(23))
                    {
                        Title = Display.Height;
                        Code = 1684;
                        FillData(Code, CodeSec);
                    }
                    // The handler unregisters after the first NavigationArgs message, so each
                    // instance reacts to one such message and ignores any later ones.
                    WeakReferenceMessenger.Default.Unregister<NavigationArgs>(this);
                });
            }
            #endregion

            // This subscription is never removed here, so every VitalNavigation message refetches
            // and redraws. It does not assign Code or CodeSec, which FilterCommand reads later.
            if (!WeakReferenceMessenger.Default.IsRegistered<VitalNavigation>(this))
            {
                WeakReferenceMessenger.Default.Register<VitalNavigation>(this, async (r, args) =>
                {
                    // Initialize ViewModel from message payload
                    try
                    {
                        if (!args.Equals(null))
                        {
                            // Item1 and Item2 of the tuple become the primary and second codes. If
                            // Value is not a Tuple<int, int, string>, the as-cast gives null, and
                            // the NullReferenceException is caught below.
                            FillData((args.Value as Tuple<int, int, string>).Item1, (args.Value as Tuple<int, int, string>).Item2);
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Handles a tap on a family member. It moves the selection to that member, refetches that
        /// member's readings and redraws the chart using the stored Code and CodeSec. Arguments
        /// that are null or not a PatientDisplayModel are ignored.
        /// </summary>
        public ICommand FilterCommand => new Command(
            async (args) =>
            {
                try
                {
                    if (args == null)
                    {
                        return;
                    }
                    if (args is PatientDisplayModel patient)
                    {
                        this.PatientId = patient.PatientId;


                        // Each item is selected exactly when its PatientId matches the tapped one,
                        // so the selected colour moves to the tapped member and every other member
                        // gets the unselected colour.
                        foreach (PatientDisplayModel item in this.Family)
                        {

                            // set your selected state here
                            item.IsSelected = item.PatientId == patient.PatientId;
                            item.BackGroundColor = item.IsSelected ? Color.FromHex("#006C39") : Color.FromHex("#A2A2A2");
                        }

                        var result = await monitorVitalSigns.ReadVitalSignsValue(this.PatientId);
                        // Keeping the fetch as a list lets the code below read Count and then
                        // replace Results with a filtered list.
                        Results = (IList<PatientMonitorVitalsModel>)result;
                        if (this.Results != null)
                        {
                            if (this.Results.Count == 0)
                            {
                                Toast.Instance.Show<ToastPage>(new
                                {
                                    Message = Settings.IsArabic ? "لا توجد بيانات متاحة للعرض حاليًا." :

                                            "No data available to display at the moment.",
                                    MilliSecondsVisible = 40500
                                });

                                // An empty collection with code 0 sends FillDataLineChart down its
                                // placeholder path, which replaces any chart left from the
                                // previous member.
                                this.VitalSigns = new ObservableCollection<PatientMonitorVitalsModel>(this.Results);

                                this.FillDataLineChart(this.VitalSigns, 0);

                                return;

                            }

                            // With Code 4520 and CodeSec 4521, readings with codes 4520, 4521 and
                            // 1678 keep only the first two. With CodeSec 0, only the 4520 reading
                            // remains.
                            if (this.CodeSec.Equals(0))
                            {
                                this.Results = this.Results.Where(x => x.VitalCode.Equals(this.Code)).ToList();
                            }
                            else
                            {
                                this.Results = this.Results.Where(x => x.VitalCode.Equals(this.Code) || x.VitalCode.Equals(this.CodeSec)).ToList();
                            }

                            this.VitalSigns = new ObservableCollection<PatientMonitorVitalsModel>(this.Results);

                            // this.code is the backing field of Code, so this is the same value
                            // the filter used.
                            this.FillDataLineChart(this.VitalSigns, this.code);
                        }

                    }



                }
                catch (Exception exception)
                {
                }
            });

        /// <summary>
        /// Marks the family member whose Id equals the int parameter as selected, then passes every
        /// selected member to SelectPatientsCommand. Other members' IsSelected values are left
        /// unchanged, so the list passed on can hold several members.
        /// </summary>
        public ICommand SelectPatientCommand => new Command(
            (param) =>
            {
                try
                {
                    if (param is int)
                    {
                        int patientId = (int)param;
                        // This matches on Id, not PatientId. If no member matches, FirstOrDefault
                        // returns null and the NullReferenceException is caught below.
                        this.Family.FirstOrDefault(x => x.Id == patientId).IsSelected = true;
                        this.SelectPatientsCommand?.Execute(this.Family.Where(x => x.IsSelected).ToList());
                    }
                }
                catch (Exception exception)
                {
                }
            });

        /// <summary>
        /// Loads the chart for a given vital code pair. It rebuilds Family from the settings,
        /// selects the main member or else the first one, fetches that member's readings and
        /// filters them by the two codes. It shows a toast when there is nothing to display.
        /// Because it is async void, callers do not wait for it to finish.
        /// </summary>
        private async void FillData(int codeId, int codeIdSec)
        {
            try
            {
                // Family is rebuilt on every call, so any selection made earlier with
                // FilterCommand is discarded.
                this.Family = Settings.FamilyList.Select(x => new PatientDisplayModel(x)).ToList();

                // The member marked IsMain is preferred, with the first member as a fallback. If
                // FamilyList is empty, Patient stays null, and reading PatientId throws into the
                // catch below.
                var Patient = Settings.FamilyList.FirstOrDefault(x => x.IsMain);
                if (Patient == null)
                {
                    Patient = Settings.FamilyList.FirstOrDefault();
                }
                this.PatientId = Patient.PatientId;


                foreach (PatientDisplayModel item in this.Family)
                {
                    if (item.PatientId == PatientId)
                    {
                        // set your selected state here
                        item.BackGroundColor = Color.FromHex("#006C39");
                        item.IsSelected = true;
                    }
                    else
                    {
                        // set your selected state here
                        item.BackGroundColor = Color.FromHex("#A2A2A2");
                        item.IsSelected = false;
                    }
                }


                var result = await monitorVitalSigns.ReadVitalSignsValue(Patient.PatientId);


                // IsBusy is cleared once the fetch returns, whatever the result holds.
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });


                if (result != null)
                {
                    IEnumerable<PatientMonitorVitalsModel> Results = result;
                    // An empty result shows the toast for 40500 ms, about 40.5 seconds. It also
                    // clears VitalSigns and draws the placeholder chart.
                    if (Results == null || Results.Count() == 0)
                    {
                        Toast.Instance.Show<ToastPage>(new
                        {
                            Message = Settings.IsArabic ? "لا توجد بيانات متاحة للعرض حاليًا. يمكنك إضافة بيانات جديدة ومتابعة حالتك الصحية بشكل دوري." :
                                "No data is available to display at the moment. You can add new data and monitor your health regularly.",
                            MilliSecondsVisible = 40500
                        });

                        this.VitalSigns = new ObservableCollection<PatientMonitorVitalsModel>(Results);

                        this.FillDataLineChart(this.VitalSigns, 0);

                        return;
                    }

                    // Count was checked just above, so this branch runs whenever the result is not
                    // empty.
                    if (Results.Count() > 0)
                    {
                        if (codeIdSec.Equals(0))
                        {
                            Results = Results.Where(x => x.VitalCode.Equals(codeId)).ToList();
                        }
                        else
                        {
                            Results = Results.Where(x => x.VitalCode.Equals(codeId) || x.VitalCode.Equals(codeIdSec)).ToList();
                        }

                        this.VitalSigns = new ObservableCollection<PatientMonitorVitalsModel>(Results);

                        // Filtering can leave nothing, for example when readings exist but none
                        // have the requested codes. The toast is then shown, and the chart call
                        // below sees an empty VitalSigns and draws the placeholder.
                        if (Results.Count().Equals(0))
                        {
                            Toast.Instance.Show<ToastPage>(new
                            {
                                Message = Settings.IsArabic ? "لا توجد بيانات متاحة للعرض حاليًا. يمكنك إضافة بيانات جديدة ومتابعة حالتك الصحية بشكل دوري." :
                                "No data is available to display at the moment. You can add new data and monitor your health regularly.",
                                MilliSecondsVisible = 40500
                            });
                        }

                        this.FillDataLineChart(this.VitalSigns, codeId);
                    }
                }
                else
                {
                    // A null result only shows the toast; VitalSigns and both charts keep their
                    // previous values.
                    Toast.Instance.Show<ToastPage>(new
                    {
                        Message = Settings.IsArabic ? "لا توجد بيانات متاحة للعرض حاليًا. يمكنك إضافة بيانات جديدة ومتابعة حالتك الصحية بشكل دوري." :
                                "No data is available to display at the moment. You can add new data and monitor your health regularly.",
                        MilliSecondsVisible = 40500
                    });
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Builds the chart objects the view binds to. With no readings, it sets a one-point
        /// placeholder MultiLinesChart and an empty LineChart. With code 4520, it builds a
        /// two-series MultiLinesChart, and with any other code a single-series LineChart. Colours
        /// depend on whether Settings.ThemeName is "light".
        /// </summary>
        private async void FillDataLineChart(ObservableCollection<PatientMonitorVitalsModel> vitalsModel, int codeId)
        {
            try
            {
                // The check reads the VitalSigns property, not the parameter; every caller in this
                // class assigns VitalSigns the same collection just before the call.
                if (VitalSigns.Count().Equals(0) || VitalSigns.Equals(null))
                {
                    // Each series gets one zero-valued point with an empty label, so the
                    // multi-line chart has something to draw for both legend entries.
                    List<List<ChartEntry>> data = new List<List<ChartEntry>>();
                    List<ChartEntry> entries = new();
                    List<ChartEntry> entries2 = new();
                    entries.Add(new ChartEntry(0)
                    {
                        Label = "",
                        ValueLabel = "",
                        Color = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") :
                        SKColor.Parse("#6A9B7E"),
                        TextColor = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") :

                        SKColor.Parse("#6A9B7E"),
                        ValueLabelColor = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") : SKColor.Parse("#6A9B7E"),
                    });

                    entries2.Add(new ChartEntry(0)
                    {
                        Label = "",
                        Color = Settings.ThemeName == "light" ? SKColor.Parse("#FF5733") :
                            SKColor.Parse("#F3B775"),
                        TextColor = Settings.ThemeName == "light" ? SKColor.Parse("#FF5733") :

                            SKColor.Parse("#F3B775"),
                        ValueLabelColor = Settings.ThemeName == "light" ? SKColor.Parse("#FF5733") : SKColor.Parse("#F3B775"),
                    });

                    data.Add(entries);
                    data.Add(entries2);
                    MultiLinesChart = new MultiLinesChart
                    {
                        MultiLineEntires = data,
                        LabelOrientation = Orientation.Horizontal,
                        LineAreaAlpha = 50,
                        PointAreaAlpha = 50,

                        LegendNames = new List<string>
                        {
                            Display.VitalSystolicBPName
                        , Display.VitalDiastolicBPName
                        },

                        IsAnimated = false,
                        BackgroundColor = Settings.ThemeName == "light" ? SKColor.Parse("#ffffff")
             : SKColor.Parse("#2f3b52"),

                        AnimationDuration = new TimeSpan(9000),
                        AnimationProgress = 6000f,
                        LineSize = 15f,
                        PointSize = 20f,
                        LineMode = LineMode.Straight,
                        LabelTextSize = 30.0F,
                        Margin = 30f,
                        PointMode = PointMode.Square,
                    };


                    // LineChart is also replaced, with an empty instance, so neither chart keeps
                    // the previous member's data.
                    LineChart = new LineChart();

                    return;
                }


                // Readings with code 4520 go into the first series and readings with code 4521
                // into the second, matching the order of the two legend names.
                if (codeId.Equals(4520)) // Blood Pressure
                {
                    List<List<ChartEntry>> data = new List<List<ChartEntry>>();
                    List<ChartEntry> entries = new();
                    List<ChartEntry> entries2 = new();
                    // Sorting ascending by InsertedOn puts the points in time order. Readings with
                    // a null InsertedOn sort first and get an empty label.
                    foreach (var item in vitalsModel.OrderBy(x => x.InsertedOn))
                    {

                        if (item.VitalCode.Equals(4520))
                        {
                            // A null Value is plotted as 0. For example, a 4520 reading of 120
                            // dated the 3rd of March 2024 becomes the point 120 labelled
                            // "03/03/2024".
                            entries.Add(new ChartEntry((float)(item.Value ?? 0))
                            {
                                Label = item.InsertedOn?.ToString("dd/MM/yyyy") ?? "",
                                ValueLabel = item.InsertedOn?.ToString("dd/MM/yyyy") ?? "",
                                Color = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") :
                                SKColor.Parse("#6A9B7E"),
                                TextColor = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") :

                                SKColor.Parse("#6A9B7E"),
                                ValueLabelColor = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") : SKColor.Parse("#6A9B7E"),
                            });
                        }

                        // Second-series points get no ValueLabel, so only the first series shows
                        // value labels.
                        if (item.VitalCode.Equals(4521))
                        {
                            entries2.Add(new ChartEntry((float)(item.Value ?? 0))
                            {
                                Label = item.InsertedOn?.ToString("dd/MM/yyyy") ?? "",
                                Color = Settings.ThemeName == "light" ? SKColor.Parse("#FF8304") :
                                SKColor.Parse("#F3B775"),
                                TextColor = Settings.ThemeName == "light" ? SKColor.Parse("#FF8304") :

                                SKColor.Parse("#F3B775"),
                                ValueLabelColor = Settings.ThemeName == "light" ? SKColor.Parse("#FF8304") :
                                SKColor.Parse("#F3B775"),
                            });
                        }
                    }

                    data.Add(entries);
                    data.Add(entries2);
                    this.MultiLinesChart = new MultiLinesChart
                    {
                        MultiLineEntires = data,
                        LabelOrientation = Orientation.Horizontal,
                        LineAreaAlpha = 50,
                        PointAreaAlpha = 50,

                        LegendNames = new List<string> { Display.VitalSystolicBPName, Display.VitalDiastolicBPName },

                        IsAnimated = false,
                        BackgroundColor = Settings.ThemeName == "light" ? SKColor.Parse("#ffffff")
             : SKColor.Parse("#2f3b52"),

                        AnimationDuration = new TimeSpan(9000),
                        AnimationProgress = 6000f,
                        LineSize = 15f,
                        PointSize = 20f,
                        LineMode = LineMode.Straight,
                        LabelTextSize = 30.0F,
                        Margin = 30f,
                        PointMode = PointMode.Square,
                    };
                }
                else
                {
                    // Every reading in the collection goes into the one series, because the caller
                    // has already filtered the collection down to the requested codes.
                    List<ChartEntry> entries = new List<ChartEntry>();
                    foreach (var item in vitalsModel.OrderBy(x => x.InsertedOn))
                    {
                        // ValueLabel uses item.Value.ToString(), which gives an empty string for a
                        // null Value, while the point itself is plotted at 0.
                        entries.Add(new ChartEntry((float)(item.Value ?? 0))
                        {
                            ValueLabelColor = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") :
                            SKColor.Parse("#cbced4"),
                            Color = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") :
                            SKColor.Parse("#d1e05c"),
                            TextColor = Settings.ThemeName == "light" ? SKColor.Parse("#006C39") :

                            SKColor.Parse("#cbced4"),
                            ValueLabel = item.Value.ToString(),
                            Label = item.InsertedOn?.ToString("dd/MM/yyyy") ?? ""
                        });
                    }

                    // Only LineChart is replaced on this path; MultiLinesChart keeps whatever was
                    // last assigned to it.
                    LineChart = new LineChart()
                    {
                        Entries = entries,
                        BackgroundColor = Settings.ThemeName == "light" ? SKColor.Parse("#ffffff")
             : SKColor.Parse("#2f3b52"),
                        AnimationDuration = new TimeSpan(9000),
                        AnimationProgress = 6000f,
                        LineSize = 15f,
                        PointSize = 20f,
                        LineMode = LineMode.Straight,
                        LabelTextSize = 15.0F,
                        PointMode = PointMode.Square,
                        LabelOrientation = Orientation.Vertical,

                    };
                }
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// Opens AddVitalSignsPage with the current vital codes and patient, passed as string
        /// parameters. It first pops every open modal page, then pushes the new page on the main
        /// thread and sends the parameters as a DialogParameters message.
        /// </summary>
        public ICommand AddVitalSignsCommand => new Command(async (args) =>
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Clear();

            parameters.Add("Title", "");
            // The codes are sent as strings, so a missing second code arrives as "0".
            parameters.Add("Vital", code.ToString());
            parameters.Add("VitalSec", codeSec.ToString());
            parameters.Add("PatientSeq", PatientId.ToString());

            AddVitalSignsPage addVitalSignsPage = new AddVitalSignsPage();
            if (Shell.Current.Navigation.ModalStack.Count > 0)
            {
                 // The loop pops modals one at a time until the modal stack is empty, so the new
                 // page is pushed onto an empty modal stack.
                 while (Shell.Current.Navigation.ModalStack.Count > 0)
                    await Shell.Current.Navigation.PopModalAsync();
            }

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(addVitalSignsPage);
                // The message is sent only after the push has completed, so it goes out once the
                // page is on the modal stack.
                WeakReferenceMessenger.Default.Send(new DialogParameters(parameters));

            });
        });
    }

}
