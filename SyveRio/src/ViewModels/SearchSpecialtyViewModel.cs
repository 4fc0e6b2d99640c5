/*
 * Backs a doctor directory screen: it loads specialties, puts an all-doctors entry with Id 0 at
 * the front, and loads the doctors of whichever specialty is selected, sorted with favorites
 * first. fillData runs from the constructor and again whenever a NavigatedToSpecialty message sets
 * SpecialtyId, so a sender can open the screen on one specialty. Typing in SearchQuery narrows
 * FilteredSpecialties for the dropdown, while DoctorSearch is passed to the doctor query. The
 * selection, search, scroll and favorite commands all share the selected specialty and Doctors,
 * and choosing a doctor navigates to booking and then sends the branch and the doctor as messages.
 */
using CommunityToolkit.Maui.Views;
using SyveRio.Models;
using SyveRio.Services.DoctorService;
using SyveRio.Services.SpecialtyService;
using SyveRio.Shared;
using DoctorModel = SyveRio.Models.DoctorModel;
using System.Collections.ObjectModel;
using SyveRio.Helpers;
using SyveRio.Views.Contents;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Microsoft.Maui.Controls;
using SyveRio.Messages;
using CommunityToolkit.Mvvm.Messaging;

namespace SyveRio.ViewModels;

public class SearchSpecialtyViewModel : BaseViewModel
{
    /// <summary>
    /// Both services are resolved from DependencyService once per instance, when the view model is
    /// built; every load and favorite update in this class goes through them.
    /// </summary>
    private readonly ISpecialtyService specialtyService = DependencyService.Get<ISpecialtyService>();
    private readonly IDoctorService doctorService = DependencyService.Get<IDoctorService>();
    /// <summary>
    /// Starts as the jeddah branch; SelectedDoctorCommand overwrites it with the chosen doctor's
    /// first branch before sending SelectBranch.
    /// </summary>
    private int selectedBranch = (int)Branches.jeddah;
    public SearchSpecialtyViewModel()
    {

        
        Title = Resources.Display.OurDoctors;
        OpenPopupCommand = new Command(OpenPopup);
        try
        {
            // fillData is async void, so the constructor carries on once its first await yields;
            // Specialties may still be null a few lines below, which is why an empty list is the
            // fallback there.
            fillData();
            if (!WeakReferenceMessenger.Default.IsRegistered<NavigatedToSpecialty>(this))
            {
                // The handler parses the message's SpecialtyId text into an int and reloads
                // everything with that specialty preselected.
                WeakReferenceMessenger.Default.Register<NavigatedToSpecialty>(this, async (r, m) =>
                {
                    SpecialtyId = int.Parse(m.Value.SpecialtyId);
                    fillData();
                });
            }
            FilteredSpecialties = new ObservableCollection<SpecialtyModel>(Specialties ?? []);
            IsDropdownVisible = true;
            ShowSearchEntry = true;

        }
        catch (Exception ex)
        {


        }

    }
    #region Configuration
    public ICommand OpenPopupCommand { get; }

    /// <summary>
    /// The popup is handed this same instance rather than a separate view model.
    /// </summary>
    private async void OpenPopup()
    {
        var popup = new SpecialtiesPopup(this);
        await Application.Current.MainPage.ShowPopupAsync(popup);
    }
    private ObservableCollection<SpecialtyModel> filteredSpecialties;
    public ObservableCollection<SpecialtyModel> FilteredSpecialties
    {
        get => filteredSpecialties;
        set
        {
            filteredSpecialties = value;
            OnPropertyChanged(nameof(FilteredSpecialties));
        }
    }
    private string _searchQuery;
    public string SearchQuery
    {
        get => _searchQuery;
        set
        {
            // Only a real change refilters; setting the same text again raises no notification and
            // keeps the current filtered list.
            if (_searchQuery != value)
            {
                _searchQuery = value;
                OnPropertyChanged(nameof(SearchQuery));
                FilterSpecialties();
            }
        }
    }

    private bool isDropdownVisible;
    public bool IsDropdownVisible
    {
        get => isDropdownVisible;
        set
        {
            isDropdownVisible = value;

            OnPropertyChanged(nameof(IsDropdownVisible));
        }
    }

    public int specialtyId;
    /// <summary>
    /// Zero means no specialty was requested, and fillData then leaves the all-doctors entry
    /// selected.
    /// </summary>
    public int SpecialtyId
    {
        get => specialtyId;
        set => SetProperty(ref specialtyId, value);
    }
    #endregion
    #region Doctor Section
    private ObservableCollection<DoctorModel> doctors;

    public ObservableCollection<DoctorModel> Doctors { get => doctors; set => SetProperty(ref doctors, value); }
    private SpecialtyModel selectedSpecialty;

    public SpecialtyModel SelectedSpecialty { get => selectedSpecialty; set => SetProperty(ref selectedSpecialty, value); }
    private string doctorSearch;

    public string DoctorSearch { get => doctorSearch; set => SetProperty(ref doctorSearch, value); }
    /// <summary>
    /// Each read of this property builds a new Command. SelectedSpecialty is set before the await,
    /// and the check below compares against it once the load returns.
    /// </summary>
    public ICommand SelectedSpecialtyCommand => new Command<object>(async args =>
    {
        if (args is SpecialtyModel specialty)
        {

            SelectedSpecialty = specialty;
            IList<DoctorModel> doctors;
            doctors = await getDoctors();
            // A specialty selected while this one loaded shows its own doctors.
            if (doctors == null || specialty != SelectedSpecialty)
                return;
            // Favorites come first because true sorts above false in descending order; ties fall
            // back to Specialty, then Sort, then Name.
            doctors = doctors.OrderByDescending(x => x.IsFavorite).ThenBy(x => x.Specialty).ThenBy(x => x.Sort).ThenBy(x => x.Name).ToList();
            Doctors = new ObservableCollection<DoctorModel>(doctors);
        }
    });
    /// <summary>
    /// Matching lowercases both sides, so the query "Card" becomes "card" and keeps an entry named
    /// "Cardiology". Whitespace-only text counts as empty and restores the full list, and the
    /// dropdown hides when nothing matches.
    /// </summary>
    private void FilterSpecialties()
    {
        if (string.IsNullOrWhiteSpace(SearchQuery))
        {
            // Show all if search query is empty
            FilteredSpecialties = new ObservableCollection<SpecialtyModel>(Specialties);
        }
        else
        {
            var query = SearchQuery.ToLower();
            FilteredSpecialties = new ObservableCollection<SpecialtyModel>(
                Specialties.Where(s => ((s.Name.ToLower().Equals(query) || s.Name.ToLower().Contains(query))))
            );
        }
        IsDropdownVisible = FilteredSpecialties.Any();
    }
    private async Task<IList<DoctorModel>> getDoctors()
    {
        try
        {
            if (selectedSpecialty != null)
            {
                // The all-doctors entry has Id 0, which is sent to ReadDoctors as null instead of
                // as a specialty Id.
                int? selectedSpecialtyId = SelectedSpecialty.Id == 0 ? null : SelectedSpecialty.Id;

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });
                IEnumerable<BaseModel> model = await doctorService.ReadDoctors(null, selectedSpecialtyId, DoctorSearch);
                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = false;
                });

                // Any result that is not an IList of DoctorModel yields null, and callers then
                // leave Doctors unchanged.
                if (model is IList<DoctorModel> doctorList)
                    return doctorList;
            }
            return null;
        }
        catch
        {
            return null;
        }
    }
    public DoctorModel SelectedDoctor { get => selectedDoctor; set => SetProperty(ref selectedDoctor, value); }
    public DoctorModel ScrolledDoctor { get => scrolledDoctor; set => SetProperty(ref scrolledDoctor, value); }
    public SpecialtyModel ScrolledSpecality { get => scrolledSpecality; set => SetProperty(ref scrolledSpecality, value); }


    private DoctorModel selectedDoctor;
    private DoctorModel scrolledDoctor;
    private SpecialtyModel scrolledSpecality;
    private bool showNextButton;
    private bool showPreviousButton;
    private bool showSearchEntry;
    private ItemsViewScrolledEventArgs scrolledData;

    public bool ShowNextButton { get => showNextButton; set => SetProperty(ref showNextButton, value); }
    public bool ShowPreviousButton { get => showPreviousButton; set => SetProperty(ref showPreviousButton, value); }
    public bool ShowSearchEntry { get => showSearchEntry; set => SetProperty(ref showSearchEntry, value); }
    /// <summary>
    /// The callback passed to SetProperty recomputes the arrow buttons from the visible range. With
    /// 10 specialties, counting the all-doctors entry, and items 3 to 9 visible, Previous shows
    /// because 3 is not 0, and Next hides because 9 is not below 9.
    /// </summary>
    public ItemsViewScrolledEventArgs ScrolledData { get => scrolledData; set => SetProperty(ref scrolledData, value, nameof(ScrolledData), () =>
        {
            ShowPreviousButton = value.FirstVisibleItemIndex != 0;
            ShowNextButton = value.LastVisibleItemIndex < Specialties.Count - 1;
        }); }

    /// <summary>
    /// Only checks that a token string is present.
    /// </summary>
    public bool IsLoggedIn => !string.IsNullOrEmpty(Settings.Token);

    public ICommand SelectedDoctorCommand => new Command(async e =>
    {
        
            try
            {
                // The argument is cast directly, so anything other than a DoctorModel throws and
                // is swallowed below; a doctor with an empty Branches list ends the same way.
                SelectedDoctor = (DoctorModel)e;
                selectedBranch = SelectedDoctor.Branches[0];
                // Both messages are sent only after navigation completes, and BookAppointment is
                // queued onto the main thread after SelectBranch has been sent.
                await navigationService.GoToAsync(PageNames.bookingdetail.ToString());

                WeakReferenceMessenger.Default.Send(new SelectBranch(this.selectedBranch));

                Device.BeginInvokeOnMainThread(new Action(() =>
                {
                    WeakReferenceMessenger.Default.Send(new BookAppointment(this.selectedDoctor));
                }));


            }
            catch (Exception)
            { }
    });

    public ObservableCollection<SpecialtyModel> Specialties { get => specialties; set => SetProperty(ref specialties, value); }
    private ObservableCollection<SpecialtyModel> specialties;

    /// <summary>
    /// Reloads with the current specialty and the DoctorSearch text. Unlike a specialty selection,
    /// the result keeps the service's order and is not checked for staleness, and a null result
    /// leaves the previous list showing.
    /// </summary>
    public ICommand SearchDoctorCommand => new Command(async () => {
        try
        {
            var doctors = await getDoctors();
            if (doctors != null)
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    Doctors = new ObservableCollection<DoctorModel>(doctors);
                });
            }
        }
        catch
        {

        }
    });
    #endregion
    /// <summary>
    /// An int payload of 10 reloads all data; any other argument, including other ints, opens
    /// BranchesView as a modal page.
    /// </summary>
    private void handleMessage(object args)
    {


        try
        {
            if (args is int)
            {
                var message = (int)args;

                if (message == 10)
                {
                    fillData();
                    return;
                }
            }
            var branchesView = new BranchesView();
            Device.BeginInvokeOnMainThread(async () =>
            {
                await Shell.Current.Navigation.PushModalAsync(branchesView);
            });
        }
        catch 
        {
        }
    }
    private async void fillData()
    {

        try
        {
            var specialtyResult = await specialtyService.ReadSpecialties();
            // Only a List of SpecialtyModel is handled; any other result leaves Specialties as it
            // was.
            if (specialtyResult is List<SpecialtyModel> specialties)
            {
                if (SpecialtyId != 0)
                {
                    var selectedSpeciality = specialties.Where(x => x.Id.Equals(SpecialtyId)).FirstOrDefault();
                    SelectedSpecialtyCommand?.Execute(selectedSpeciality);
                }
                // The all-doctors entry covers both branches and is inserted after the first
                // lookup, so the published list starts with it.
                specialties.Insert(0, new SpecialtyModel { Id = 0, Name = Resources.Display.AllDoctors, Branch = new List<int> { (int)Branches.jeddah, (int)Branches.riyadh } });

                Specialties = new ObservableCollection<SpecialtyModel>(specialties);

                SelectedSpecialty = specialties[0];
                SelectedSpecialtyCommand?.Execute(selectedSpecialty);
                // Selecting the requested specialty last makes it the current SelectedSpecialty,
                // so the all-doctors load started just above is discarded by the command's check
                // if it completes after this point. If no specialty has that Id, FirstOrDefault
                // yields null, the command ignores it, and all doctors stay selected.
                if (SpecialtyId != 0)
                {
                    var selectedSpeciality = specialties.Where(x => x.Id.Equals(SpecialtyId)).FirstOrDefault();
                    SelectedSpecialtyCommand?.Execute(selectedSpeciality);
                }
            }
        }
        catch
        {
        }
    }
    public ICommand CheckCommand => new Command<object>(async param =>
    {
        try
        {
            if (param is int doctorId)
            {
                // The doctor is looked up in the currently shown list, and its current IsFavorite
                // is inverted for the request. An Id missing from the list leaves doc null, and
                // the resulting exception is swallowed.
                var doc = doctors.FirstOrDefault(x => x.Id == doctorId);
                await doctorService.UpdateFavoriteDoctor(doctorId, !doc.IsFavorite);
            }
        }
        catch { }
    });
    public ICommand SelectCommand => new Command<object>(async args =>
    {
        try
        {
            if (args is DoctorModel doctor)
            {
                var result = await Task.Run<bool>(async () =>
                {
                    // Runs on a worker thread. When the doctor belongs to another specialty, the
                    // backing field is changed directly, so no PropertyChanged is raised for
                    // SelectedSpecialty; that specialty's doctors are then loaded and swapped in
                    // on the main thread.
                    if (selectedSpecialty.Id != doctor.SpecialtyId)
                    {
                        selectedSpecialty = Specialties.FirstOrDefault(x => x.Id == doctor.SpecialtyId);
                        var doctors = await getDoctors();
                        if (doctors != null)
                        {
                            Device.BeginInvokeOnMainThread(() =>
                            {
                                Doctors = new ObservableCollection<DoctorModel>(doctors);
                            });
                        }
                    }
                    // The result is always true, so the scroll step below always runs.
                    return true;
                });
                if (result)
                {

                    await Task.Run(async () =>
                    {

                        // After a 100 ms pause, the doctor is found by Id in Doctors and set as
                        // ScrolledDoctor on the main thread; this gives null when the doctor is
                        // not in the list.
                        await Task.Delay(100);
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            ScrolledDoctor = Doctors.FirstOrDefault(x => doctor.Id == x.Id);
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
