/*
 * Builds the medical-file home screen: a fixed menu of MedicalItem tiles and a list of basic
 * vital-sign cards, one per patient. The constructor fills the menu first. It then loads vital
 * signs on the main thread, taking them from the Settings cache, else from the vital sign service,
 * else from "-" placeholder cards. ItemCommand routes a tapped tile. It either navigates straight
 * to the tile's page, or clears history, opens LoginPage and broadcasts a NavigationArgs message
 * naming the page to return to and any queued messages. Login state, family list, language and
 * theme are all read from the static Settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Input;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Devices;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.VitalSignService;
using SyveRio.Shared;
using SyveRio.Views;
using CommunityToolkit.Mvvm.Messaging;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// View model behind the medical file page, with the tile menu, the vital-sign cards and the
    /// tile tap routing.
    /// </summary>
    public class MedicalFileViewModel : BaseViewModel
    {

        /// <summary>
        /// Resolved once per instance when the field initializer runs, before the constructor body
        /// starts the load that uses it.
        /// </summary>
        readonly IVitalSignService vitalSignService = DependencyService.Get<IVitalSignService>();

        /// <summary>
        /// Backing field for VitalSigns; every load path replaces the whole collection instead of
        /// mutating it, so each assignment raises one change notification through SetProperty.
        /// </summary>
        ObservableCollection<VitalSignBasicModel> vitalSigns;
        /// <summary>
        /// Backing field for MedicalItem, the selected tile; ItemCommand resets it to null after a
        /// direct navigation.
        /// </summary>
        MedicalItem selectedItem;

        bool isVisible;
        /// <summary>
        /// FillService runs synchronously first so MedicalItems is ready before the page binds; the
        /// vital-sign load is queued on the main thread and finishes after the constructor returns.
        /// </summary>
        public MedicalFileViewModel()
        {
            FillService();

            MainThread.BeginInvokeOnMainThread(async () =>
            {
                try
                {
                    var watch = System.Diagnostics.Stopwatch.StartNew();

                    watch.Stop();

                    // A cached list in Settings wins and skips the service call; the early return
                    // still passes through finally, so IsBusy is cleared on this path too.
                    if (Settings.VitalSigns != null)
                    {
                        VitalSigns = new ObservableCollection<VitalSignBasicModel>(Settings.VitalSigns);
                        return;
                    }

                    // The service result is untyped: only an IEnumerable<VitalSignBasicModel>
                    // counts as data, and any other returned value falls through to the
                    // placeholder branch.
                    var data = await vitalSignService.ReadVitalSignsBasic();

                    if (data is IEnumerable<VitalSignBasicModel>)
                    {
                        VitalSigns = new ObservableCollection<VitalSignBasicModel>((IEnumerable<VitalSignBasicModel>)data);

                        // When a family member is flagged IsMain the full list from the service is
                        // kept; otherwise it is narrowed to the entry of the first family member,
                        // e.g. three records for patients 7, 8, 9 with FamilyList[0] being 8
                        // leaves only patient 8's record.
                        var currentPatient = Settings.FamilyList.FirstOrDefault(x => x.IsMain);
                        if (currentPatient == null)
                        {
                            currentPatient = Settings.FamilyList.FirstOrDefault();

                            var patientVital = VitalSigns.FirstOrDefault(x => x.PatientId == currentPatient.PatientId);

                            VitalSigns = new ObservableCollection<VitalSignBasicModel>(
                                new List<VitalSignBasicModel>() { patientVital });
                        }
                    }
                    else
                    {
                        // Placeholder cards use "-" for age, height and weight so the card layout
                        // still renders; signed-in users get one card per family member named in
                        // the current language, guests get a single card with Settings.Name.
                        var vitalSignsList = new List<VitalSignBasicModel>();
                        if (Settings.IsLoggedIn)
                        {
                            Settings.FamilyList.ForEach(x =>
                            {
                                vitalSignsList.Add(new VitalSignBasicModel()
                                {
                                    Age = "-",
                                    Height = "-",
                                    Weight = "-",
                                    Name = Settings.IsArabic ? x.ArabicName : x.EnglishName
                                });
                            });
                        }
                        else
                        {
                            vitalSignsList.Add(new VitalSignBasicModel()
                            {
                                Age = "-",
                                Height = "-",
                                Weight = "-",
                                Name = Settings.Name
                            });
                        }

                        VitalSigns = new ObservableCollection<VitalSignBasicModel>(vitalSignsList);
                    }
                }
                catch { }
                finally
                {
                    // Runs after every outcome, including the cache return and any exception
                    // swallowed by the empty catch above.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        IsBusy = false;
                    });
                }
            });
        }

        public async void PatientVitals()
        {
        }

        /// <summary>
        /// Converts the main display's pixel width to device-independent units and subtracts a
        /// 40-unit margin, e.g. 1080 px at density 3 gives 360, so the cards get 320.
        /// </summary>
        public double VitalSignsWidth
        {
            get
            {
                var mainDisplayInfo = DeviceDisplay.MainDisplayInfo;
                var width = mainDisplayInfo.Width;
                var density = mainDisplayInfo.Density;
                var actualWidth = width / density;
                return actualWidth - 40;
            }
        }

        public ObservableCollection<VitalSignBasicModel> VitalSigns
        {
            get => vitalSigns;
            set => SetProperty(ref vitalSigns, value);
        }

        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }
        /// <summary>
        /// A new Command is created on each get; its argument must be the tapped MedicalItem, and
        /// any other argument type returns without doing anything.
        /// </summary>
        public ICommand ItemCommand
        {
            get
            {
                return new Command(async (args) =>
                {
                    try
                    {
                        if (args is not MedicalItem item)
                            return;
                        if (item == null)
                            return;

                        var navArgs = new Dictionary<string, object>();
                        var loginRequired = false;

                        // The tile's page is read once and serves both as the direct navigation
                        // target and as the navigate_back target after login.
                        var page = item.PageType;
                        switch (item.VisitType)
                        {
                            // For signed-in users the page is opened first and the Appointments
                            // message is sent afterwards; guests instead queue an Appointments key
                            // to be delivered after login.
                            case VisitType.Appointments:
                                if (Settings.IsLoggedIn)
                                {
                                    navigationService.NavigateTo(page);
                                    WeakReferenceMessenger.Default.Send(new Appointments(null));
                                }
                                else
                                {
                                    navArgs.Add(nameof(Appointments), null);
                                    loginRequired = true;
                                }

                                break;
                            // Guests are sent to login with no queued message, so after login only
                            // navigate_back is carried.
                            case VisitType.Medications:
                                if (!Settings.IsLoggedIn)
                                {
                                    loginRequired = true;
                                    break;
                                }

                                navigationService.NavigateTo(page);
                                break;
                            // The guest branch adds one entry with a null value, which makes
                            // navArgs non-empty so a messages entry is included in the login
                            // redirect.
                            case VisitType.SickLeave:
                                if (Settings.IsLoggedIn)
                                {
                                    navigationService.NavigateTo(page);
                                }
                                else
                                {
                                    navArgs.Add("", null);
                                    loginRequired = true;
                                }
                                break;
                            // These two visit types open their page without any login check.
                            case VisitType.HealthSurvey:
                            case VisitType.Tools:
                                navigationService.NavigateTo(page);
                                break;
                            // Every other visit type lands here, including all the tiles that
                            // share VisitPage (Radiology, Prescriptions, Emergency and others);
                            // the BrowseVisitType message tells the opened page which type to
                            // show, and guests carry the same visit type in a nested dictionary.
                            default:
                                if (Settings.IsLoggedIn)
                                {
                                    navigationService.NavigateTo(page);
                                    WeakReferenceMessenger.Default.Send(new BrowseVisitType(item.VisitType));
                                }
                                else
                                {
                                    navArgs.Add(nameof(BrowseVisitType),
                                        new Dictionary<string, VisitType>() { { "VisitType", item.VisitType } });
                                    loginRequired = true;
                                }
                                break;
                        }

                        // Direct navigation already happened, so only the bound selection is
                        // reset; the login path below leaves MedicalItem set.
                        if (!loginRequired)
                        {
                            MedicalItem = null;
                            return;
                        }

                        // The login redirect clears history and then sends the return target, e.g.
                        // a guest tapping Radiology sends navigate_back=VisitPage plus messages
                        // {BrowseVisitType: {VisitType: Radiology}}, while a guest tapping
                        // Medications sends only navigate_back.
                        if (page != null)
                        {
                            navigationService.NavigateTo(typeof(LoginPage), HistoryBehavior.ClearHistory);
                            var nav = new Dictionary<string, object>
                            {
                                { "navigate_back", page }
                            };
                            if (navArgs.Count > 0) nav.Add("messages", navArgs);

                            WeakReferenceMessenger.Default.Send(new NavigationArgs(nav));
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Selected tile bound from the view; ItemCommand sets it to null after a direct
        /// navigation.
        /// </summary>
        public MedicalItem MedicalItem
        {
            get => selectedItem;
            set => SetProperty(ref selectedItem, value);
        }

        List<PatientDisplayModel> family;
        ObservableCollection<MedicalItem> medicalItems;

        /// <summary>
        /// The setter raises PropertyChanged on every assignment, even when the same instance is
        /// assigned again.
        /// </summary>
        public ObservableCollection<MedicalItem> MedicalItems
        {
            get => medicalItems;
            set
            {
                medicalItems = value;
                OnPropertyChanged("MedicalItems");
            }
        }
        /// <summary>
        /// Builds the tiles in display order, which differs from Id order; each image is an
        /// embedded resource path chosen by theme, e.g. ThemeName "Dark" gives
        /// "SyveRio.Resources.Images.Dark.appointments.png".
        /// </summary>
        void FillService()
        {
            var items = new ObservableCollection<MedicalItem>();

            items.Add(new MedicalItem()
            {
                Id = 1,
                Name = Display.MyAppointments,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".appointments.png",
                VisitType = VisitType.Appointments,
                PageType = typeof(AppointmentDetailPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 2,
                Name = Display.Visit,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".myvisit.png",
                VisitType = VisitType.Visit,
                PageType = typeof(MyVisitsPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 4,
                Name = Display.DischargeSummary,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".dischargesummary.png",
                VisitType = VisitType.DischargeSummary,
                PageType = typeof(VisitPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 5,
                Name = Display.Emergency,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".ervisit.png",
                VisitType = VisitType.Emergency,
                PageType = typeof(VisitPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 3,
                Name = Display.Laboratory,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".labreport.png",
                VisitType = VisitType.Laboratory,
                PageType = typeof(VisitPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 16,
                Name = Display.LabResults,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".tester.png",
                VisitType = VisitType.LabCharts,
                PageType = typeof(LabChartsPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 6,
                Name = Display.Radiology,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".ee.png",
                VisitType = VisitType.Radiology,
                PageType = typeof(VisitPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 7,
                Name = Display.Prescriptions,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".prescriptions.png",
                VisitType = VisitType.Prescriptions,
                PageType = typeof(VisitPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 9,
                Name = Display.Medications,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".medications.png",
                VisitType = VisitType.Medications,
                PageType = typeof(MedicationPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 8,
                Name = Display.Approvals,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".approvals.png",
                VisitType = VisitType.Approvals,
                PageType = typeof(VisitPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 10,
                Name = Display.OtherReports,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".otherreports.png",
                VisitType = VisitType.OtherReports,
                PageType = typeof(VisitPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 13,
                Name = Display.SickLeave,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".sickleave.png",
                VisitType = VisitType.SickLeave,
                PageType = typeof(SickLeavePage)
            });

            items.Add(new MedicalItem()
            {
                Id = 13,
                Name = Display.HealthEducation,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".education.png",
                VisitType = VisitType.HealthEducation,
                PageType = typeof(VisitPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 20,
                Name = Display.MonitorVital,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".mimonitor.png",
                VisitType = VisitType.MonitorVital,
                PageType = typeof(MonitorVitalPage)
            });

            items.Add(new MedicalItem()
            {
                Id = 21,
                Name = Display.VisionMeasurement,
                Image = "SyveRio.Resources.Images." + Settings.ThemeName + ".vision.png",
                VisitType = VisitType.VisionMeasurement,
                PageType = typeof(VisitPage)
            });

            // Assigned once after all tiles are added, so the view receives a single change
            // notification for the complete list.
            MedicalItems = items;
        }
    }
}
