/*
 * Dialog view model that lists family members built from Settings.FamilyList and keeps PatientId
 * in step with the chosen SelectedPatient. NextCommand runs Validate on Name, pops every modal
 * page and then broadcasts the selection as a SelectedPatient message. CloseCommand pops the same
 * modal pages and reports Ok on CloseBranchDialog instead. Family is filled on a worker thread, so
 * the picker can be empty until that task finishes.
 */
using CommunityToolkit.Mvvm.Messaging;
using Plugin.ValidationRules;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Shared;
using SyveRio.Views.Dialogs;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    /// <summary>
    /// Dialog for choosing a family member; the choice is sent as a SelectedPatient message.
    /// </summary>
    public class ConfirmDialogFamilyViewModel : BaseViewModel
    {
        #region DataMembers

        /// <summary>
        /// Written only by the PatientId setter, which SelectedPatient drives; it is null while
        /// nothing is selected.
        /// </summary>
        private int? _patientId;
        private PatientDisplayModel _selectedPatient;
        private ObservableCollection<PatientDisplayModel> _family;
        #endregion DataMembers

        #region Constructors

        public ConfirmDialogFamilyViewModel()
        {
            // Name is created here with no rule attached in this class, and Validate reads only
            // this field.
            this.Name = new Validatable<string>();

            // Family is assigned on a worker thread; its change notification updates a binding read
            // before it is set.
            _ = Task.Run(() =>
            {
                // When FamilyList is null, Family stays null and the picker has no items to show.
                if (Settings.FamilyList != null)
                {
                    var familyPatients = Settings.FamilyList.Select(t => new PatientDisplayModel(t));
                    Family = new ObservableCollection<PatientDisplayModel>(familyPatients);
                }
            });
        }
        #endregion Constructors

        #region Properties
        public ObservableCollection<PatientDisplayModel> Family { get => this._family; set => this.SetProperty(ref this._family, value); }
        public int? PatientId
        {
            get
            {
                return this._patientId;
            }
            set
            {
                // Nullable ints compare by value, so assigning the same id, or null over null,
                // raises no change notification.
                if (this._patientId != value)
                {
                    this._patientId = value;
                    this.OnPropertyChanged("PatientId");
                }
            }
        }
        public Validatable<string> Name { get; set; }

        public PatientDisplayModel SelectedPatient
        {
            get
            {
                return this._selectedPatient;
            }
            set
            {
                // The comparison uses the model's equality, so setting the same instance again
                // notifies nothing and leaves PatientId untouched.
                if (this._selectedPatient != value)
                {
                    this._selectedPatient = value;
                    this.OnPropertyChanged("SelectedPatient");
                    // PatientId follows the selection and becomes null when the selection is
                    // cleared.
                    this.PatientId = this._selectedPatient?.PatientId;
                }
            }
        }

        #endregion Properties
        private bool ValidateNameCommand()
        {
            return this.Name.Validate();
        }
        public bool Validate()
        {
            return this.ValidateNameCommand();

        }
        public ICommand NextCommand
        {
            get
            {
                // The command argument is ignored; the patient comes from SelectedPatient.
                return new Command<object>(async (args) =>
                {
                    // Only Name is validated; a null SelectedPatient still passes and is sent as a
                    // null patient.
                    bool isValid = this.Validate();
                    if (isValid == true)
                    {

                        // All modal pages are popped before the selection is broadcast.
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            // This command has no try/catch, so an exception while popping ends it
                            // before the SelectedPatient message is sent.
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        // Receivers get the selected PatientDisplayModel instance itself, not a
                        // copy of its values.
                        WeakReferenceMessenger.Default.Send(new SelectedPatient(SelectedPatient));

                    }
                });
            }
        }
        public ICommand CloseCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Any exception from popping or sending is swallowed, so a failed close shows
                    // nothing to the user.
                    try
                    {
                        if (Shell.Current.Navigation.ModalStack.Count > 0)
                        {
                            while (Shell.Current.Navigation.ModalStack.Count > 0)
                            {
                                await Shell.Current.Navigation.PopModalAsync();
                            }
                        }
                        // Closing sends Ok on CloseBranchDialog, which makes ChildVaccineViewModel
                        // pop to the root page.
                        WeakReferenceMessenger.Default.Send(new CloseBranchDialog(PopupMessageDialogResult.Ok));
                    }
                    catch
                    {

                    }
                });
            }
        }
    }
}
