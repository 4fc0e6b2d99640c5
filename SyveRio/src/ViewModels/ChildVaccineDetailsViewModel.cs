/*
 * Shows the details of one vaccine schedule that is chosen elsewhere and delivered by message. The
 * constructor registers for VaccineScheduleDetails messages, so the view model has to exist before
 * the message is sent. Each message replaces VaccineSchedule and rebuilds VaccineDetails from that
 * schedule's own VaccineDetails list. The registration is never removed, so every later message
 * replaces what is shown.
 */
using CommunityToolkit.Mvvm.Messaging;
using SyveRio.Helpers;
using SyveRio.Messages;
using SyveRio.Models;
using SyveRio.Resources;
using SyveRio.Services.DoctorService;
using SyveRio.Shared;
using SyveRio.Views.Dialogs;

namespace SyveRio.ViewModels
{
    public class ChildVaccineDetailsViewModel : BaseViewModel
    {
        #region DataMembers

        private VaccineScheduleModel vaccineSchedule;
        #endregion DataMembers
        #region Constructors

        public ChildVaccineDetailsViewModel()
        {
            // The try covers only the Register call. The handler body runs later, outside it.
            try
            {
                WeakReferenceMessenger.Default.Register<VaccineScheduleDetails>(this, (r, args) =>
                {
                    VaccineSchedule = args.Value;
                    // A new collection is built from the message's list, so the view receives one
                    // change notification instead of a notification per item.
                    VaccineDetails = new(args.Value.VaccineDetails);
                });
            }
            catch
            {
            }
        }
        private System.Collections.ObjectModel.ObservableCollection<VaccineDetailsModel> vaccineDetailss;

        #region Properties
        public VaccineScheduleModel VaccineSchedule
        {
            get { return this.vaccineSchedule; }
            set { SetProperty(ref this.vaccineSchedule, value); }
        }

        public System.Collections.ObjectModel.ObservableCollection<VaccineDetailsModel> VaccineDetails
        {
            get { return this.vaccineDetailss; }
            set { SetProperty(ref this.vaccineDetailss, value); }
        }
        #endregion Properties

        #endregion Constructors
    }
}
