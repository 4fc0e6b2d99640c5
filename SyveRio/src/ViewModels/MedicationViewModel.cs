/*
 * Loads the medications of all family members in the background and keeps the full result so the
 * shown list can be filtered locally. The constructor builds one FilterModel per family member,
 * marks the page busy and runs ReadMedications on a thread-pool task. A successful result fills
 * both familyMedications, the master list, and Medications, the shown list, and sets
 * ShowEmptyView; failures appear as a toast on the main thread. FilterCommand narrows Medications
 * from the master list without fetching again. SearchLocation opens a branch in Google Maps when
 * its URL scheme can be opened, otherwise in the platform map.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using AiForms.Dialogs;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Services.MedicationService;
using SyveRio.Shared;
using MedicationModel = SyveRio.Models.MedicationModel;
using SyveRio.Views;
using SyveRio.Views.Dialogs;

namespace SyveRio.ViewModels
{
    public class MedicationViewModel : BaseViewModel
    {
        IMedicationService medicationService =
            DependencyService.Get<IMedicationService>();

        ObservableCollection<MedicationModel> medications;
        bool isVisible;
        /// <summary>
        /// Master list from the last successful load; FilterCommand always filters from this copy,
        /// so widening a selection after narrowing it brings entries back.
        /// </summary>
        List<MedicationModel> familyMedications;
        List<string> familyNames;
        int selectedBranch = (int)Branches.jeddah;

        public MedicationViewModel()
        {
            try
            {

                // Each FilterModel carries only the family member's Id as PatientId; if FamilyList
                // is null the null-conditional yields null, which is passed to the service as is.
                var selectedFamily = Settings.FamilyList
                    ?.Select(x => new FilterModel() { PatientId = x.Id })
                    .ToList();

                Device.BeginInvokeOnMainThread(() =>
                {
                    IsBusy = true;
                });

                // Fire-and-forget: the constructor returns before the data arrives, and the outer
                // try only covers the setup up to this call.
                _ = Task.Run(async () =>
                {
                    try
                    {
                        var data = await medicationService.ReadMedications(selectedFamily);
                        // Only a List<MedicationModel> result updates the lists; any other result
                        // leaves Medications and ShowEmptyView as they were.
                        if (data is List<MedicationModel> medicationList)
                        {
                            familyMedications = medicationList;
                            Medications = new ObservableCollection<MedicationModel>(medicationList);

                            if (Medications == null || Medications.Count == 0)
                            {
                                ShowEmptyView = true;
                            }
                            else
                            {
                                ShowEmptyView = false;
                            }
                        }
                    }
                    catch (HttpNotFoundException)
                    {
                        Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<ToastPage>(new
                        {
                            Message = Settings.IsArabic
                                ? "حدث خطأ ما، يرجى المحاولة لاحقًا وسنعمل على إصلاحه في أسرع وقت ممكن."
                                : "Something went wrong, please try later so we will fix it as soon as possible.",
                            Duration = 20500
                        }));
                    }
                    catch (Exception ex)
                    {
                        Device.BeginInvokeOnMainThread(() => Toast.Instance.Show<ToastPage>(new
                        {
                            Message = ex.Message,
                            Duration = 20500
                        }));
                    }
                    finally
                    {
                        // Cleared on the main thread after success, failure or an unrecognized
                        // result alike.
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            IsBusy = false;
                        });
                    }
                });
            }
            catch
            {

            }
        }
        /// <summary>
        /// Pushes a new LoginPage instance through GoTo each time the command runs.
        /// </summary>
        public ICommand LoginCommand
        {
            get { return new Command(() => navigationService.GoTo(new LoginPage())); }
        }

        public ICommand FilterCommand
        {
            get
            {
                return new Command(async (args) =>
                {
                    try
                    {
                        // The argument must be the list of selected patients, e.g. a master list
                        // with items for patients 1, 2 and 3 and a selection of [1, 3] shows only
                        // the items of patients 1 and 3; an empty selection shows an empty list
                        // and leaves ShowEmptyView unchanged.
                        if (args is List<PatientDisplayModel> patients)
                        {
                            // Keeps medications whose PatientId belongs to any selected patient;
                            // if the load has not finished, familyMedications is null and the swallowed
                            // exception leaves the list unchanged.
                            Medications = new ObservableCollection<MedicationModel>(familyMedications.Where(x => patients.Select(y => y.Id).Contains(x.PatientId)));
                            return;
                        }
                    }
                    catch
                    {
                    }
                });
            }
        }

        public bool IsVisible
        {
            get => isVisible;
            set => SetProperty(ref isVisible, value);
        }

        public bool ShowEmptyView
        {
            get => showEmptyView;
            set => SetProperty(ref showEmptyView, value);
        }

        public ObservableCollection<MedicationModel> Medications
        {
            get => medications;
            set => SetProperty(ref medications, value);
        }

        public int SelectedBranch
        {
            get => selectedBranch;
            set => SetProperty(ref selectedBranch, value);
        }

        bool showEmptyView;

        /// <summary>
        /// Expects a BranchModel whose Location tuple holds latitude in Item1 and longitude in
        /// Item2; any other argument returns without action.
        /// </summary>
        public ICommand SearchLocation
        {
            get
            {
                return new Command(async (args) =>
                {
                    try
                    {
                        if (args is not BranchModel model)
                            return;

                        var latitud = model.Location.Item1;
                        var longitud = model.Location.Item2;
                        var placeName = model.Title;

                        try
                        {
                            bool googleOpen = await Launcher.CanOpenAsync("comgooglemaps://");
                            if (googleOpen)
                            {
                                await Launcher.OpenAsync($"comgooglemaps://?q={latitud},{longitud}({placeName})");
                            }
                            else
                            {
                                await Map.OpenAsync(latitud, longitud, new MapLaunchOptions
                                {
                                    Name = placeName,
                                });
                            }
                        }
                        catch (Exception)
                        {
                        }
                    }
                    catch
                    {
                    }
                });
            }
        }
    }
}
