/*
 * Each class wraps a single value through the toolkit's ValueChangedMessage and exposes it as
 * Value. The messenger dispatches by message class, so classes with the same payload type reach
 * different recipients. SelectBranch and SelectBranchDialog both carry an int, and ConfirmDialog
 * and CloseBranchDialog both carry a PopupMessageDialogResult. Reference payloads such as lists
 * and models are passed as the same instance the sender holds.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;
using SyveRio.Helpers;
using SyveRio.Models;
using SyveRio.Shared;

namespace SyveRio.Messages
{
    /// <summary>
    /// Carries what the target page needs: a number, a Tuple of int, int and string, or a
    /// Dictionary; receivers read it by its runtime type.
    /// </summary>
    public class NavigationArgs : ValueChangedMessage<dynamic>
    {
        /// <summary>
        /// The constructor takes object, while Value is typed dynamic. Member access on Value is
        /// bound at run time, so a wrong member or type fails only when the receiver runs.
        /// </summary>
        public NavigationArgs(object value) : base(value) { }
    }

    /// <summary>
    /// This and SelectBranchDialog carry the same int, but a subscriber to one never receives the
    /// other.
    /// </summary>
    public class SelectBranch : ValueChangedMessage<int>
    {
        public SelectBranch(int value) : base(value) { }
    }

    public class DialogParameters : ValueChangedMessage<Dictionary<string, string>>
    {
        public DialogParameters(Dictionary<string, string> value) : base(value) { }
    }

    /// <summary>
    /// This and SelectDoctor both carry a doctor. The class alone decides which handler runs.
    /// </summary>
    public class BookAppointment : ValueChangedMessage<Models.DoctorModel>
    {
        public BookAppointment(Models.DoctorModel value) : base(value) { }
    }

    public class SelectDoctor : ValueChangedMessage<Models.DoctorModel>
    {
        public SelectDoctor(Models.DoctorModel value) : base(value) { }
    }

    public class ConfirmDialog : ValueChangedMessage<PopupMessageDialogResult>
    {
        public ConfirmDialog(PopupMessageDialogResult value) : base(value) { }
    }

    public class CloseBranchDialog : ValueChangedMessage<PopupMessageDialogResult>
    {
        public CloseBranchDialog(PopupMessageDialogResult value) : base(value) { }
    }

    public class SelectBranchDialog : ValueChangedMessage<int>
    {
        public SelectBranchDialog(int value) : base(value) { }
    }

    public class AppointmentConfirm : ValueChangedMessage<AppointmentConfirmModel>
    {
        public AppointmentConfirm(AppointmentConfirmModel value) : base(value) { }
    }

    public class Navigation : ValueChangedMessage<NavigationModel>
    {
        public Navigation(NavigationModel value) : base(value) { }
    }

    /// <summary>
    /// This carries a PageNames member, whose name is the route.
    /// </summary>
    public class ShellNavigateBack : ValueChangedMessage<PageNames>
    {
        public ShellNavigateBack(PageNames value) : base(value) { }
    }

    public class CheckoutPayment : ValueChangedMessage<PaymentModel>
    {
        public CheckoutPayment(PaymentModel value) : base(value) { }
    }

    /// <summary>
    /// The payload is typed object, so the receiver has to check its runtime type before using it.
    /// </summary>
    public class VitalNavigation : ValueChangedMessage<object>
    {
        public VitalNavigation(object value) : base(value) { }
    }

    public class NavigatedToSpecialty : ValueChangedMessage<NavigatedToSpecialtyModel>
    {
        public NavigatedToSpecialty(NavigatedToSpecialtyModel value) : base(value) { }
    }

    /// <summary>
    /// The list is passed by reference, so a receiver that changes it also changes the sender's
    /// list.
    /// </summary>
    public class Appointments : ValueChangedMessage<List<AppointmentModel>>
    {
        public Appointments(List<AppointmentModel> value) : base(value) { }
    }

    public class ScrollToAppointment : ValueChangedMessage<int>
    {
        public ScrollToAppointment(int value) : base(value) { }
    }

    public class CancelAppointment : ValueChangedMessage<int>
    {
        public CancelAppointment(int value) : base(value) { }
    }

    public class SelectedSegmentIndex : ValueChangedMessage<int>
    {
        public SelectedSegmentIndex(int value) : base(value) { }
    }

    public class BrowseVisitType : ValueChangedMessage<VisitType>
    {
        public BrowseVisitType(VisitType value) : base(value) { }
    }

    /// <summary>
    /// The name is qualified because SyveRio.Models.VisitModel derives from Shared.VisitModel and
    /// both namespaces are imported here.
    /// </summary>
    public class VisitDetail : ValueChangedMessage<Models.VisitModel>
    {
        public VisitDetail(Models.VisitModel value) : base(value) { }
    }

    public class Loadservices : ValueChangedMessage<AppointmentModel>
    {
        public Loadservices(AppointmentModel value) : base(value) { }
    }

    public class VerifyUser : ValueChangedMessage<ValidationResultModel>
    {
        public VerifyUser(ValidationResultModel value) : base(value) { }
    }

    /// <summary>
    /// This and VerifyUser carry different result models, ValidationResultModel2 and
    /// ValidationResultModel.
    /// </summary>
    public class ValidationResultTwo : ValueChangedMessage<ValidationResultModel2>
    {
        public ValidationResultTwo(ValidationResultModel2 value) : base(value) { }
    }

    public class BioMetric : ValueChangedMessage<int>
    {
        public BioMetric(int value) : base(value) { }
    }

    public class SelectedPatient : ValueChangedMessage<PatientDisplayModel>
    {
        public SelectedPatient(PatientDisplayModel value) : base(value) { }
    }

    public class SingleSelect : ValueChangedMessage<bool>
    {
        public SingleSelect(bool value) : base(value) { }
    }

    /// <summary>
    /// The schedule raises PropertyChanged when IsSelected is set. A receiver toggling it updates
    /// every view bound to that same instance.
    /// </summary>
    public class VaccineScheduleDetails : ValueChangedMessage<VaccineScheduleModel>
    {
        public VaccineScheduleDetails(VaccineScheduleModel value) : base(value) { }
    }

    public class NotificationMessage : ValueChangedMessage<string>
    {
        public NotificationMessage(string value) : base(value) { }
    }
}
