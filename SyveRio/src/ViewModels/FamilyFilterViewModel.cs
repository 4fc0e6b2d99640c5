/*
 * Holds a family-member filter built from Settings.FamilyList, with every member selected at the
 * start. It defaults to single selection, which the first SingleSelect message it receives can
 * switch off. CheckCommand only toggles selection flags. SelectPatientCommand and
 * SelectFamilyCommand also report the resulting selection through SelectPatientsCommand, a
 * callback the owner assigns.
 */
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using System.Diagnostics;
using System.Windows.Input;
using Settings = SyveRio.Helpers.Settings;

namespace SyveRio.ViewModels
{
    class FamilyFilterViewModel : BaseViewModel
    {
        /// <summary>
        /// Callback set by the owner; it is invoked with the null-conditional operator, so when it
        /// is unset, selections are not reported.
        /// </summary>
        public ICommand SelectPatientsCommand;
        public bool AllFamilySelected
        {
            get => allFamilySelected;
            set
            {
                SetProperty(ref allFamilySelected, value);
            }
        }
        public List<PatientDisplayModel> Family
        {
            get => family;
            set
            {
                SetProperty(ref family, value);
            }
        }
        public bool ShowAllFamily
        {
            get => showAllFamily;
            set
            {
                SetProperty(ref showAllFamily, value);
            }
        }
        public bool IsVisible
        {
            get => isVisible;
            set
            {
                SetProperty(ref isVisible, value);
            }
        }
        /// <summary>
        /// Because every member starts selected, AllFamilySelected is true after construction,
        /// including for an empty family, where 0 equals 0.
        /// </summary>
        public FamilyFilterViewModel()
        {
            try
            {
                singleSelection = true;
                Family = Settings.FamilyList.Select(x => new PatientDisplayModel(x)).ToList();
                Family.ForEach(x => x.IsSelected = true);
                // The filter is shown only when there is more than one family member to choose
                // between.
                IsVisible = Family.Count > 1;
                AllFamilySelected = Family.Where(x => x.IsSelected).Count() == Family.Count;
                // One-shot: the first SingleSelect value decides the mode, and later messages are
                // ignored.
                WeakReferenceMessenger.Default.Register<SingleSelect>(this, (r, args) =>
                {
                    singleSelection = args.Value;
                    WeakReferenceMessenger.Default.Unregister<SingleSelect>(this);
                });
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        }
        /// <summary>
        /// Toggles the tapped member and, in single mode, clears the others. It does not update
        /// AllFamilySelected or call SelectPatientsCommand.
        /// </summary>
        public ICommand CheckCommand
        {
            get => new Command((param) =>
            {
                try
                {
                    if (param is int)
                    {
                        int patientId = (int)param;
                        var patient = family.FirstOrDefault(x => x.Id == patientId);
                        patient.IsSelected = !patient.IsSelected;
                        if (singleSelection)
                        {
                            family.Where(x => x.Id != patientId).ForEach(x => x.IsSelected = false);
                        }
                    }
                }
                catch
                {

                }
            });
        }
        public ICommand SelectPatientCommand
        {
            get => new Command((param) =>
            {
                try
                {
                    if (param is int)
                    {
                        int patientId = (int)param;
                        // Example: three members with patient 2 tapped in single mode leaves only
                        // patient 2 selected, so the callback receives a one-item list.
                        if (singleSelection)
                        {
                            Family.Where(x => x.Id != patientId).ForEach(x => x.IsSelected = false);
                        }
                        Family.FirstOrDefault(x => x.Id == patientId).IsSelected = true;
                        // Set to false even when the tapped member is the whole family.
                        AllFamilySelected = false;
                        SelectPatientsCommand?.Execute(Family.Where(x => x.IsSelected).ToList());
                    }
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(ex.Message);
                }
            });
        }
        public ICommand SelectFamilyCommand => new Command(() =>
        {
            try
            {
                Family.ForEach(x => x.IsSelected = true);
                AllFamilySelected = true;
                // Passes the Family list itself rather than a filtered copy.
                SelectPatientsCommand?.Execute(Family);
            }
            catch (Exception ex)
            {
                Debug.WriteLine(ex.Message);
            }
        });
        /// <summary>
        /// True means a tap deselects all other members; it is set to true in the constructor.
        /// </summary>
        private bool singleSelection;
        private bool isVisible;
        private bool allFamilySelected;
        private bool showAllFamily;
        private List<PatientDisplayModel> family;
    }
}
