/*
 * Collects a patient, an insurance payer and a branch from the user, checks that all three are
 * chosen, and asks the eligibility service for the patient's insurance coverage. The constructor
 * fills a fixed two-entry branch list. On background tasks it then builds the family list from
 * Settings.FamilyList and loads the payer list from the service, clearing IsBusy once the payer
 * load finishes. SubmitCommand runs Validate first. Only when every field passes does it send the
 * selected patient Id, payer Id, branch IdItem and Settings.Language to the service, then either
 * publishes the returned Insurance list or shows the returned error text in a toast.
 */
namespace SyveRio.ViewModels
{
    using AiForms.Dialogs;
    using Microsoft.Maui;
    using Microsoft.Maui.Controls;
    using Microsoft.Maui.Graphics;
    using Microsoft.Maui.Media;
    using Plugin.ValidationRules;
    using Plugin.ValidationRules.Extensions;
    using SyveRio.Services.CheckEligibility;
    using SyveRio.Helpers;
    using SyveRio.Models;
    using SyveRio.Resources;
    using SyveRio.Shared;
    using SyveRio.Views.Dialogs;
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Security.Cryptography.X509Certificates;
    using System.Threading.Tasks;
    using System.Windows.Input;

    public class CheckEligibilityViewModel : BaseViewModel
    {
        #region DataMembers

        /// <summary>
        /// One service instance is used both by the payer load in the constructor and by the
        /// eligibility call in SubmitCommand.
        /// </summary>
        private CheckEligibilityAPIService checkEligibilityService = new();
        private ObservableCollection<QuickHelp> branchList;
        /// <summary>
        /// Border colour of the patient picker. It starts light gray and becomes DarkRed as soon as
        /// patient validation runs, whether or not the check passes; nothing here sets it back.
        /// </summary>
        private Color colorBorder = Colors.LightGray;
        private ObservableCollection<PayerModel> listPayer;
        private ObservableCollection<PatientDisplayModel> family;
        private ObservableCollection<EligibilityModel> eligibility;
        private ObservableCollection<Insurance> insurances;
        #endregion DataMembers

        #region Constructors

        public CheckEligibilityViewModel()
        {
            this.ListPayer = new Validatable<PayerModel>();
            this.Branch = new Validatable<QuickHelp>();
            this.PatientId = new Validatable<PatientDisplayModel>();

            // The branch choices are fixed. The two entries carry the Branches.jeddah and
            // Branches.riyadh enum values as IdItem, and SubmitCommand sends that IdItem as the
            // branch id.
            this.BranchList = new ObservableCollection<QuickHelp>() { new QuickHelp() { IdItem = (int)Branches.jeddah, Name = $"{Display.SELLEZOKingFahad}" }, new QuickHelp() { IdItem = (int)Branches.riyadh, Name = $"{Display.SELLEZOKingAbdullah}" } };
            // Runs on a thread-pool thread, so Family is assigned off the UI thread. When
            // Settings.FamilyList is null, Family stays null.
            _ = Task.Run(() =>
            {
                if (Settings.FamilyList != null)
                {
                    var familyPatients = Settings.FamilyList.Select(t => new PatientDisplayModel(t));
                    Family = new ObservableCollection<PatientDisplayModel>(familyPatients);
                }
            });
            // The payer result is kept only if it is a List<PayerModel>; any other non-null type,
            // or null, leaves ListPayers unset. IsBusy is cleared on the main thread in both
            // cases.
            _ = Task.Run(async () =>
            {
                var payers = await this.checkEligibilityService.ReadPayerList();
                if (payers != null)
                {
                    if (payers is List<PayerModel> items)
                    {
                        ListPayers = new ObservableCollection<PayerModel>(items);
                    }
                }

                Device.BeginInvokeOnMainThread(() => { IsBusy = false; });
            });
            // AddValidations replaces the Branch, ListPayer and PatientId instances created above, so
            // bindings made before this point refer to the old objects.
            this.AddValidations();
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets or sets the payer.
        /// </summary>
        public Validatable<PayerModel> ListPayer { get; private set; }
        /// <summary>
        /// Unlike the three Validatable properties below, Name is not built by AddValidations, so
        /// it remains null unless it is assigned from outside.
        /// </summary>
        public Validatable<string> Name { get; set; }

        /// <summary>
        /// Gets or sets the branch.
        /// </summary>
        public Validatable<QuickHelp> Branch { get; private set; }

        /// <summary>
        /// Gets or sets the patient.
        /// </summary>
        public Validatable<PatientDisplayModel> PatientId { get; private set; }

        public ObservableCollection<QuickHelp> BranchList
        {
            get { return this.branchList; }
            set { SetProperty(ref this.branchList, value); }
        }

        public ObservableCollection<PayerModel> ListPayers
        {
            get { return this.listPayer; }
            set { SetProperty(ref this.listPayer, value); }
        }

        public ObservableCollection<PatientDisplayModel> Family
        {
            get { return this.family; }
            set { SetProperty(ref this.family, value); }
        }

        public Color ColorBorder
        {
            get { return this.colorBorder; }
            set { SetProperty(ref this.colorBorder, value); }
        }

        public ObservableCollection<EligibilityModel> Eligibility
        {
            get { return this.eligibility; }
            set { SetProperty(ref this.eligibility, value); }
        }

        /// <summary>
        /// Replaced with a new collection after each check that returns an Insurance list. It is
        /// left as it was when the service returns null, an error, or no list.
        /// </summary>
        public ObservableCollection<Insurance> Insurances
        {
            get { return this.insurances; }
            set { SetProperty(ref this.insurances, value); }
        }

        #endregion Properties
        /// <summary>
        /// Runs the payer's required rule; Validate calls this together with the patient and branch
        /// checks so that each field's error shows.
        /// </summary>
        private bool ValidateListPayersCommand()
        {
            return this.ListPayer.Validate();

        }
        /// <summary>
        /// The border is recoloured before the rule runs, so the picker turns DarkRed even when a
        /// patient is selected.
        /// </summary>
        private bool ValidatePatientCommand()
        {
            this.ColorBorder = Colors.DarkRed;
            return this.PatientId.Validate();
        }
        private bool ValidateBranchCommand()
        {
            return this.Branch.Validate();
        }
        /// <summary>
        /// Each read of this property creates a new Command, so a view that binds it gets its own
        /// instance.
        /// </summary>
        public ICommand SubmitCommand
        {
            get
            {
                return new Command(async () =>
                {
                    // Every field is checked before the service is called, and nothing is sent
                    // unless all three pass.
                    bool isValid = this.Validate();
                    if (isValid == true)
                    {
                        {
                            try
                            {
                                // IsBusy is changed through the main thread because the command
                                // body continues after awaits.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = true;
                                });
                                // Validate has passed, so each required selection holds a value
                                // whose Id or IdItem can be read here.
                                EligibilityModel eligibility = await this.checkEligibilityService.CheckAligibility(PatientId.Value.Id, ListPayer.Value.Id, Branch.Value.IdItem, Settings.Language);
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                });
                                // A null result changes nothing on screen apart from clearing
                                // IsBusy.
                                if (eligibility != null)
                                {
                                    if (eligibility.Error == null)
                                    {
                                        List<Insurance> model = eligibility.Insurance;
                                        if (model != null)
                                        {
                                            this.Insurances = new ObservableCollection<Insurance>(model);
                                        }
                                    }
                                    else if (!eligibility.Error.Equals(null))
                                    {
                                        // Reached when Error is non-null; the error text goes to a
                                        // toast with a Duration of 2500, and Insurances keeps its
                                        // previous contents.
                                        Toast.Instance.Show<ToastPage>(new { Message = eligibility.Error, Duration = 2500 });
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                // Any exception from the service call is caught here. The user
                                // sees no message and only IsBusy is reset.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                });
                            }
                            finally
                            {
                                // IsBusy is also cleared here, so it is reset on every path out of
                                // the try block.
                                Device.BeginInvokeOnMainThread(() =>
                                {
                                    IsBusy = false;
                                });
                            }
                        }
                    }
                });
            }


        }

        /// <summary>
        /// True whenever Settings.Token is non-empty; the value is read fresh on each access.
        /// </summary>
        public bool IsLoggedIn => !string.IsNullOrEmpty(Settings.Token);
        #region Validations

        /// <summary>
        /// The add validations.
        /// </summary>
        private void AddValidations()
        {
            // Each field becomes a required validator. Its message is Errors.RequiredField
            // formatted with that field's display name, for example the SelectBranch text for
            // Branch.
            this.Branch = Validator.Build<QuickHelp>()
         .IsRequired(string.Format(Errors.RequiredField, Display.SelectBranch));
            this.ListPayer = Validator.Build<PayerModel>()
         .IsRequired(string.Format(Errors.RequiredField, Display.Insurance));
            this.PatientId = Validator.Build<PatientDisplayModel>()
         .IsRequired(string.Format(Errors.RequiredField, Display.Patient));
        }
        /// <summary>
        /// All three checks are stored before they are combined, so none is skipped by
        /// short-circuiting and every missing field shows its error. The result is true only when
        /// all three pass.
        /// </summary>
        public bool Validate()
        {
            bool isPayerValid = ValidateListPayersCommand();
            bool isPatientValid = ValidatePatientCommand();
            bool isBranchValid = ValidateBranchCommand();
            return isPayerValid && isPatientValid && isBranchValid;

        }
        #endregion Validations
    }
}
