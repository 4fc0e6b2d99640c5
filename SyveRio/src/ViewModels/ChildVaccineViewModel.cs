/*
 * Shows a child's vaccine schedule for a branch the user picks in a modal dialog. The constructor
 * opens BranchesView and registers two one-time message handlers. A SelectBranchDialog message
 * carries the branch id, which loads that branch's schedules through VaccineAPIService and
 * preselects the first. A CloseBranchDialog message with an Ok result sends navigation back to the
 * root page. SelectedVaccineCommand marks one schedule as selected, clears the flag on the others,
 * and shows that schedule's VaccineDetails.
 */
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.DoctorService;
using SyveRio.Services.VaccineService;
using SyveRio.Shared;
using SyveRio.Views.Contents;
using SyveRio.Views.Dialogs;
using System;
using System.Threading.Tasks;
using System.Windows.Input;

namespace SyveRio.ViewModels
{
    public class ChildVaccineViewModel : BaseViewModel
    {
        #region DataMembers
        private VaccineAPIService vaccineService = new();
        private System.Collections.ObjectModel.ObservableCollection<VaccineScheduleModel> vaccines;
        private System.Collections.ObjectModel.ObservableCollection<VaccineDetailsModel> vaccineDetailss;
        VaccineScheduleModel selectedVaccine;
        #endregion DataMembers

        #region Constructors

        public ChildVaccineViewModel()
        {
            try
            {
                BranchesView branchesView = new();
                // The modal push is queued on the main thread, so the handlers below are
                // registered before the branch dialog can send anything.
                Device.BeginInvokeOnMainThread(async () =>
                {
                    await Shell.Current.Navigation.PushModalAsync(branchesView);
                });
                // Only the first branch selection is handled, because the handler unregisters
                // itself once the load has run.
                WeakReferenceMessenger.Default.Register<SelectBranchDialog>(this, (r, result) =>
                {
                    // IsBusy is raised on the main thread before the load starts on a background
                    // task, and cleared after it ends, including when DefulteVaccine swallows an
                    // error.
                    Device.BeginInvokeOnMainThread(() => { IsBusy = true; });
                    _ = Task.Run(async () =>
                    {
                        await this.DefulteVaccine(result.Value);
                        WeakReferenceMessenger.Default.Unregister<SelectBranchDialog>(this);

                        Device.BeginInvokeOnMainThread(() => { IsBusy = false; });
                    });
                });
                // Any result from the close dialog removes this handler; only Ok also pops the
                // navigation stack to its root.
                WeakReferenceMessenger.Default.Register<CloseBranchDialog>(this, (r, m) =>
                {
                    MainThread.BeginInvokeOnMainThread(() =>
                    {
                        if (m.Value == PopupMessageDialogResult.Ok)
                        {
                            MainThread.BeginInvokeOnMainThread(async () =>
                            {
                                await Shell.Current.Navigation.PopToRootAsync();
                            });
                        }

                        WeakReferenceMessenger.Default.Unregister<CloseBranchDialog>(this);
                    });
                });
            }
            catch
            {
            }
        }
        /// <summary>
        /// Loads the schedules for branchid. If the result is a List&lt;VaccineScheduleModel&gt;,
        /// it replaces Vaccines, selects element 0, and runs SelectedVaccineCommand on it so the
        /// details show at once. An empty list makes the index access throw after Vaccines is
        /// replaced, and the catch leaves it with no selection.
        /// </summary>
        async Task DefulteVaccine(int branchid)
        {
            try
            {
                var vaccine = await this.vaccineService.ReadVaccines(branchid);
                if (vaccine != null)
                {
                    if (vaccine is System.Collections.Generic.List<VaccineScheduleModel> vaccinelist)
                    {
                        Vaccines = new(vaccinelist);
                        SelectedVaccine = vaccinelist[0];
                        SelectedVaccineCommand?.Execute(SelectedVaccine);
                    }

                }
            }
            catch (Exception)
            {
            }
        }
        #endregion Constructors

        #region Properties
        public System.Collections.ObjectModel.ObservableCollection<VaccineScheduleModel> Vaccines
        {
            get { return this.vaccines; }
            set { SetProperty(ref this.vaccines, value); }
        }
        public System.Collections.ObjectModel.ObservableCollection<VaccineDetailsModel> VaccineDetails
        {
            get { return this.vaccineDetailss; }
            set { SetProperty(ref this.vaccineDetailss, value); }
        }
        public VaccineScheduleModel SelectedVaccine
        {
            get { return this.selectedVaccine; }
            set { SetProperty(ref this.selectedVaccine, value); }
        }

        /// <summary>
        /// Each read creates a new Command. An argument that is not a VaccineScheduleModel does
        /// nothing.
        /// </summary>
        public ICommand SelectedVaccineCommand
        {
            get
            {
                return new Command<object>(async (args) =>
                {
                    if (args is VaccineScheduleModel vaccine)
                    {


                        // Clearing every flag first leaves exactly one schedule with IsSelected
                        // set after the next line.
                        foreach (var item in this.Vaccines)
                        {
                            item.IsSelected = false;
                        }

                        vaccine.IsSelected = true;
                        // The details come from the chosen schedule's own list and are copied into
                        // a new collection.
                        this.VaccineDetails = new(vaccine.VaccineDetails);
                    }
                });
            }
        }
        #endregion Properties
    }
}
