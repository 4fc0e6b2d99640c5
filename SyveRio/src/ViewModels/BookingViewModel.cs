/*
 * Drives the doctor-booking screen. It waits for branch and specialty messages, loads a branch's
 * specialties and the doctors for the chosen specialty, and passes a picked doctor to the booking
 * detail page. Messenger handlers registered in the constructor either call fillData or open a
 * branch picker. fillData removes every handler, then loads specialties and selects one through
 * SelectedSpecialtyCommand, which fetches doctors through getDoctors. SelectedBranch,
 * SelectedSpecialty and SpecialtyId are shared state that every loading path reads, so they must
 * be set before a load starts. Scroll events from the specialty strip set the previous and next
 * button flags.
 */
using AiForms.Dialogs;
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.DoctorService;
using SyveRio.Services.SpecialtyService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using SyveRio.Views;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Used as the binding context of BookingView. The constructor only registers handlers; no data
    /// loads until a message arrives.
    /// </summary>
    public class BookingViewModel :BaseViewModel
    {
        private readonly ISpecialtyService specialtyService = DependencyService.Get<ISpecialtyService>();

        private readonly IDoctorService doctorService = DependencyService.Get<IDoctorService>();

        private ObservableCollection<DoctorModel> doctors;

        private ObservableCollection<SpecialtyModel> specialties;

        private SpecialtyModel selectedSpecialty;
        private SpecialtyModel scrolledSpecality;
        private DoctorModel selectedDoctor;
        private DoctorModel scrolledDoctor;
        private ItemsViewScrolledEventArgs scrolledData;
        /// <summary>
        /// Every specialty and doctor request uses this branch until a message or fillData changes
        /// it; it starts at jeddah.
        /// </summary>
        private int selectedBranch = (int)Branches.jeddah;
        /// <summary>
        /// Specialty to preselect after loading. A value of 0 means none, and then an all-doctors
        /// entry is added instead.
        /// </summary>
        private int specialtyId;
       
        private string doctorSearch;
        private bool showNextButton;
        private bool showPreviousButton;
        private int _currentIndex = -1;
        private bool showSearchEntry = true;
        public int CurrentIndex
        {
            get { return _currentIndex; }
            set
            {
                SetProperty(ref _currentIndex, value);
            }
        }
        public BookingViewModel()
        {
            try
            {
                Title = Display.OurDoctors;

                // The IsRegistered checks keep a handler from being added twice for this
                // recipient. Each handler unregisters itself after it runs, so it reacts to one
                // message only.
                if (!WeakReferenceMessenger.Default.IsRegistered<NavigationArgs>(this))
                {
                    WeakReferenceMessenger.Default.Register<NavigationArgs>(this, (r, m) =>
                    {
                        // An int equal to national loads data for that branch directly and hides
                        // the doctor search. Any other value, int or not, opens BranchesView
                        // modally so a branch can be picked.
                        if (m.Value is int i)
                        {
                            if (i == (int)Branches.national)
                            {

                                fillData(i);
                                ShowSearchEntry = false;
                                WeakReferenceMessenger.Default.Unregister<NavigationArgs>(this);
                            }
                            else
                            {
                                var branchesView = new BranchesView();

                                WeakReferenceMessenger.Default.Unregister<NavigationArgs>(this);

                                // Shell navigation has to run on the main thread, but the
                                // messenger calls this handler on whatever thread sent the
                                // message.
                                MainThread.BeginInvokeOnMainThread(async () =>
                                    await Shell.Current.Navigation.PushModalAsync(branchesView));
                            }
                        }
                        else
                        {
                            var branchesView = new BranchesView();

                            WeakReferenceMessenger.Default.Unregister<NavigationArgs>(this);

                            MainThread.BeginInvokeOnMainThread(async () =>
                                await Shell.Current.Navigation.PushModalAsync(branchesView));
                        }
                        
                    });
                }


                if (!WeakReferenceMessenger.Default.IsRegistered<CloseBranchDialog>(this))
                {
                    WeakReferenceMessenger.Default.Register<CloseBranchDialog>(this, (r, m) =>
                    {
                        // Only an Ok result returns to the root page; any other result just
                        // removes the handler.
                        if (m.Value == PopupMessageDialogResult.Ok)
                            MainThread.BeginInvokeOnMainThread(async () => await Shell.Current.Navigation.PopToRootAsync());

                        WeakReferenceMessenger.Default.Unregister<CloseBranchDialog>(this);
                    });
                }

                if (!WeakReferenceMessenger.Default.IsRegistered<SelectBranchDialog>(this))
                {
                    WeakReferenceMessenger.Default.Register<SelectBranchDialog>(this, (r, m) => 
                    {
                        // Picking national leaves this screen for HomeHealthCare with history
                        // cleared. Any other branch has its specialties loaded here.
                        if (m.Value == (int)Branches.national)
                        {
                            navigationService.NavigateTo(typeof(HomeHealthCare), HistoryBehavior.ClearHistory);
                        }
                        else
                        {
                            fillData(m.Value);
                        }
                        
                        WeakReferenceMessenger.Default.Unregister<SelectBranchDialog>(this);
                    });
                }

                if (!WeakReferenceMessenger.Default.IsRegistered<NavigatedToSpecialty>(this))
                {
                    WeakReferenceMessenger.Default.Register<NavigatedToSpecialty>(this, async (r, m) =>
                    {
                        // The branch and the specialty to preselect are set before loading, so
                        // fillData selects that specialty instead of inserting the all-doctors
                        // entry. SpecialtyId arrives as a string and is parsed here.
                        SelectedBranch = m.Value.Branch;
                        SpecialtyId = int.Parse(m.Value.SpecialtyId);

                        fillData(SelectedBranch);

                    });
                }
            }
            catch (Exception ex) 
            { }
        }

        public ObservableCollection<DoctorModel> Doctors
        {
            get { return doctors; }
            set { SetProperty(ref doctors, value); }
        }

        public SpecialtyModel SelectedSpecialty
        {
            get { return selectedSpecialty; }
            set
            {
                SetProperty(ref selectedSpecialty, value);
            }
        }

        public int SelectedBranch
        {
            get { return selectedBranch; }
            set { SetProperty(ref selectedBranch, value); }
        }
        public int SpecialtyId
        {
            get { return specialtyId; }
            set { SetProperty(ref specialtyId, value); }
        }

        public string DoctorSearch
        {
            get { return doctorSearch; }
            set { SetProperty(ref doctorSearch, value); }
        }

        public DoctorModel SelectedDoctor
        {
            get { return selectedDoctor; }
            set
            {
                SetProperty(ref selectedDoctor, value);
            }
        }

        public DoctorModel ScrolledDoctor
        {
            get { return scrolledDoctor; }
            set
            {
                SetProperty(ref scrolledDoctor, value);
            }
        }

        public bool ShowNextButton
        {
            get { return showNextButton; }
            set { SetProperty(ref showNextButton, value); }
        }
        public bool ShowPreviousButton
        {
            get { return showPreviousButton; }
            set { SetProperty(ref showPreviousButton, value); }
        }

        public bool ShowSearchEntry
        {
            get { return showSearchEntry ; }
            set { SetProperty(ref showSearchEntry, value); }
        }

        public ObservableCollection<SpecialtyModel> Specialties
        {
            get { return specialties; }
            set { SetProperty(ref specialties, value); }
        }

        public ItemsViewScrolledEventArgs ScrolledData
        {
            get => scrolledData;
            // Each scroll update recomputes the arrow flags from the visible range. Example: with
            // 10 specialties and items 0 to 3 visible, ShowPreviousButton is false and
            // ShowNextButton is true because 3 < 9. Specialties must already be assigned, since
            // Count is read here.
            set => SetProperty(ref scrolledData, value, onChanged: () =>
            {
                ShowPreviousButton = value.FirstVisibleItemIndex != 0;
                ShowNextButton = value.LastVisibleItemIndex < Specialties.Count - 1;
            });
        }

        /// <summary>
        /// True whenever Settings holds a non-empty token.
        /// </summary>
        public bool IsLoggedIn => !string.IsNullOrEmpty(Settings.Token);

        /// <summary>
        /// Returns the doctors for SelectedBranch, SelectedSpecialty and DoctorSearch. It returns
        /// null when no specialty is selected, when the service result is not a list, or when the
        /// call throws. Failures are shown as an error toast and are not rethrown.
        /// </summary>
        async Task<IList<DoctorModel>> getDoctors()
        {
            try
            {
                if(selectedSpecialty != null)
                {
                    // The all-doctors entry has Id 0; passing null instead drops the specialty
                    // filter from the request.
                    int? specialtyId = SelectedSpecialty.Id is 0 ? null : SelectedSpecialty.Id;
                    if (await doctorService.ReadDoctors(SelectedBranch, specialtyId, DoctorSearch) is IList<DoctorModel> list)
                        return list;
                }

                return null;
            }
            catch (HttpNotFoundException ex)
            {
                // A not-found response gets a fixed message in the current language instead of the
                // exception text.
                Toast.Instance.Show<ToastPage>(new { Message = Settings.IsArabic ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن." : "Something went wrong, please try later so we will fix it as soon as possible.", Icon = (int)ToastIcon.Error });
                return null;
            }
            catch (Exception ex)
            {
                Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Icon = (int)ToastIcon.Error });
                return null;
            }
        }
        /// <summary>
        /// Loads the branch's specialties and selects one, which in turn loads its doctors. Every
        /// messenger handler of this instance is removed first, so once a branch has been loaded,
        /// no further branch or specialty message reaches this view model.
        /// </summary>
        async void fillData(int branchid)
        {
            SelectedBranch = branchid;
            try
            {
                WeakReferenceMessenger.Default.UnregisterAll(this);
                // IsBusy is set through the main thread, and the finally block clears it again
                // even when loading fails.
                Device.BeginInvokeOnMainThread(() => IsBusy = true);

                if (await specialtyService.ReadSpecialties(SelectedBranch) is List<SpecialtyModel> list)
                {
                    // When a specialty is preselected, no all-doctors entry is inserted. The
                    // matching entry may be null if this branch has no specialty with that Id; the
                    // command ignores null.
                    if (SpecialtyId != 0)
                    {
                        var specialty = list.Where(x => x.Id.Equals(SpecialtyId)).FirstOrDefault();

                        SelectedSpecialtyCommand?.Execute(specialty);
                    }

                    else
                        list.Insert(0, new SpecialtyModel()
                        { Id = 0, Name = Resources.Display.AllDoctors, Branch = new List<int>() { (int)Branches.jeddah, (int)Branches.riyadh } });

                    // This assignment has to come before the scroll command runs, because
                    // ScrolledData reads Specialties.Count.
                    Specialties = new ObservableCollection<SpecialtyModel>(list);
                    SelectedSpecialty = specialties[0];
                    // Seeds the arrow flags as if items 0 to 3 were visible, before any real
                    // scroll event arrives.
                    ScrolledCommand.Execute(new ItemsViewScrolledEventArgs { FirstVisibleItemIndex = 0, LastVisibleItemIndex = 3 });
                    SelectedSpecialtyCommand?.Execute(selectedSpecialty);

                    // The preselected specialty is selected again after the first item's load has
                    // started. SelectedSpecialty then no longer matches the first item, so that
                    // earlier load discards its result and this specialty's doctors are shown.
                    if (SpecialtyId != 0)
                    {
                        var specialty = list.Where(x => x.Id.Equals(SpecialtyId)).FirstOrDefault();
                        SelectedSpecialtyCommand?.Execute(specialty);
                    }
                }
            }
            catch (Exception ex)
            {
                Toast.Instance.Show<ToastPage>(new { Message = ex.Message, Icon = (int)ToastIcon.Error });
            }
            finally { Device.BeginInvokeOnMainThread(() => IsBusy = false); }
        }

        /// <summary>
        /// Returns a new Command on each get. It only copies ItemsViewScrolledEventArgs into
        /// ScrolledData and ignores any other argument.
        /// </summary>
        public ICommand ScrolledCommand
        {
            get
            {
                return new Command((args) =>
                {
                    try
                    {
                        if (args is ItemsViewScrolledEventArgs e)
                        {
                            ScrolledData = e;
                        }
                    }
                    catch (Exception)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Re-runs the doctor query with the current branch, specialty and DoctorSearch text. A
        /// null result leaves the shown list unchanged.
        /// </summary>
        public ICommand SearchDoctorCommand
        {
            get
            {
                return new Command(async () =>
                {
                    try
                    {
                        if (await getDoctors() is IList<DoctorModel> doctors)
                        {
                            MainThread.BeginInvokeOnMainThread(() => Doctors = new ObservableCollection<DoctorModel>(doctors));
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Makes the given specialty current and replaces Doctors with its doctors. A null or
        /// non-specialty argument does nothing.
        /// </summary>
        public ICommand SelectedSpecialtyCommand
        {
            get
            {
                return new Command(async (args) =>
                {
                    try
                    {
                        if (args is null)
                            return;

                        if (args is SpecialtyModel model)
                        {
                            try
                            {
                                SelectedSpecialty = model;
                                IList<DoctorModel> doctors = new List<DoctorModel>();

                                // Specialty id 20 takes a separate path: its entries are built
                                // from the radiology types instead of being fetched from the
                                // doctor list.
                                if (model.Id is not 20)
                                {
                                    doctors = await getDoctors();
                                    // Favorites come first, then entries are ordered by specialty,
                                    // then by the Sort value, then by name.
                                    doctors = doctors.OrderByDescending(x => x.IsFavorite).ThenBy(x => x.Specialty).ThenBy(x => x.Sort).ThenBy(x => x.Name).ToList();
                                }
                                else
                                {
                                    try
                                    {
                                        if (await doctorService.RadiologyTypes() is IEnumerable<RadiologyTypeModel> result)
                                        {
                                            var start = DateTime.Today.AddHours(9);
                                            var end = DateTime.Today.AddHours(17);
                                            var duty = new List<DoctorDutyModel>();
                                            // All generated entries share this single duty list,
                                            // which holds one blank duty.
                                            duty.Add(new DoctorDutyModel() { Duty = " " });
                                            // A radiology type is listed only for the branch whose
                                            // flag is set: SELLEZO1 for jeddah and SELLEZO2 for
                                            // riyadh. Other branches get no entries.
                                            foreach (var item in result.Where(x => (x.SELLEZO1 && selectedBranch == (int)Branches.jeddah) || (x.SELLEZO2 && selectedBranch == (int)Branches.riyadh)).ToList())
                                                doctors.Add(new DoctorModel() { ImageUrl = $"{Settings.BaseUrl}/Documents/Doctors/20.jpg", Name = Settings.IsArabic ? item.SectionArabic : item.Section, OtherLangName = Settings.IsArabic ? item.Section : item.SectionArabic, Duties = duty, SpecialtyId = 20, Specialty = Resources.Display.RadiologyImaging });
                                        }
                                    }
                                    catch (Exception ex) 
                                    { }
                                }

                                // A specialty selected while this one loaded shows its own doctors.
                                if (model != SelectedSpecialty)
                                    return;

                                // If the radiology request fails or returns nothing, Doctors
                                // becomes an empty list.
                                Doctors = new ObservableCollection<DoctorModel>(doctors);
                            }
                            catch (Exception ex)
                            {
                            }
                            finally { Device.BeginInvokeOnMainThread(() => IsBusy = false); }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Jumps to a doctor. If the doctor belongs to another specialty, that specialty becomes
        /// current and its doctors are reloaded. ScrolledDoctor is then set to the entry in Doctors
        /// with the same Id.
        /// </summary>
        public ICommand SelectCommand
        {
            get
            {
                return new Command(async (args) =>
                {
                    try
                    {
                        if (args is DoctorModel doctor)
                        {
                            if (await Task.Run(async () =>
                            {
                                if (selectedSpecialty.Id != doctor.SpecialtyId)
                                {
                                    // The field is assigned directly, so no change notification is
                                    // raised for SelectedSpecialty here. getDoctors reads the same
                                    // field and therefore loads the new specialty.
                                    selectedSpecialty = Specialties.FirstOrDefault(x => x.Id == doctor.SpecialtyId);
                                    if(await getDoctors() is IList<DoctorModel> doctors)
                                        MainThread.BeginInvokeOnMainThread(() => Doctors = new ObservableCollection<DoctorModel>(doctors));
                                }

                                return true;
                            }))
                            {
                                // ScrolledDoctor is queued on the main thread after the Doctors
                                // replacement was queued, so the lookup runs against the reloaded
                                // list.
                                await Task.Run(() =>
                                {
                                    MainThread.BeginInvokeOnMainThread(() => 
                                    ScrolledDoctor = Doctors.FirstOrDefault(x => doctor.Id == x.Id));
                                });
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }

        /// <summary>
        /// Opens booking for the tapped doctor. It sets the doctor's location for the current
        /// branch, then passes the branch and doctor to the detail page.
        /// </summary>
        public ICommand SelectedDoctorCommand
        {
            get
            {
                return new Command(async (e) =>
                {
                    try
                    {
                        if (e is DoctorModel item)
                            SelectedDoctor = item;

                        if (selectedDoctor is null)
                            return;

                        var specialty = selectedSpecialty;
                        // Under the all-doctors entry (Id 0), the selected specialty is not the
                        // doctor's own. The doctor's specialty is therefore found in Specialties
                        // by its SpecialtyId.
                        if (selectedSpecialty.Id == 0)
                        {
                            await specialtyService.ReadSpecialties(SelectedBranch);
                            specialty = Specialties.FirstOrDefault(x => x.Id == selectedDoctor.SpecialtyId);
                        }

                        // Attaches that specialty's location for the current branch, or null when
                        // the specialty has no location there.
                        selectedDoctor.SpecialtyLocation = specialty.Locations.FirstOrDefault(x => x.BranchId == selectedBranch);

                        // Navigation is started without awaiting it; the branch and doctor are
                        // then sent as messages in that order.
                        navigationService.GoToAsync(PageNames.bookingdetail.ToString());
                        WeakReferenceMessenger.Default.Send(new SelectBranch(selectedBranch));
                        WeakReferenceMessenger.Default.Send(new BookAppointment(selectedDoctor));
                        // Cleared after the messages are sent, so the next tap starts from a null
                        // selection.
                        SelectedDoctor = null;
                    }
                    catch (Exception ex)
                    {
                    }
                });
            }
        }
        /// <summary>
        /// Sends the opposite of the matching entry's current IsFavorite to the service. The local
        /// entry and the list order are not changed here.
        /// </summary>
        public ICommand CheckCommand
        {
            get
            {
                return new Command(async (param) =>
                {
                    try
                    {
                        if (param is int doctorId)
                        {
                            var doctor = doctors.FirstOrDefault(x => x.Id == doctorId);
                            await doctorService.UpdateFavoriteDoctor(doctorId, !doctor.IsFavorite);
                        }
                    }
                    catch
                    { }
                });
            }
        }
    }
}
