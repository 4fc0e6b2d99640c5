/*
 * Shared enumerations for notifications, reports, app upgrades, payment cards, payment transaction
 * states, message direction and payment screens. Several are backed by byte or short, so their
 * values must stay within that type's range.
 */
namespace SyveRio.Shared.Enums
{
    /// <summary>
    /// Stored as a byte, so values must stay between 0 and 255. NA is 99 and no member is 0, so a
    /// default value matches no name.
    /// </summary>
    public enum NotificationType : byte
    {
        MemberAdded = 1,    
        MemberAddedAlert=2,      
        AppointmentAdded = 3,
        AppointmentCancelled = 4,
        LabResultAdded = 5,
        ApprovalAdded = 6,
        RadiologyReportAdded = 7,
        Reminder = 8,
        Survey = 9,
        PatientCall = 10,
        PaymentResponse = 11,
        RequestedServices = 12,
        AppointmentCheckIn = 13,
        GeneralNotifications = 14,
        ChattingNotification = 15,
        OffersNotification = 16,
        AboutNotification = 17,
        PharmacyOrderAdded = 18,
        ChattingAlert = 19,
        ChattingUpdate = 20,
        CheckInChangedStatus=21,
        SickLeave=22 ,
        BookAppointment=23,
        BookAppointmentWithDoctor=24,
        BookAppointmentWithSpecialist=25,
        DirectedURL = 26,
        DirectedToSpecificLab = 27,
        DirectedToSpecificRadiology = 28,
        HealthTracker = 29,
        VisionMeasurement = 30,
        UpdatePolicy = 31,
        RequestPAS = 32,
        Visits = 33,
        RequestAdmissio = 34,
        RequestAcceptCashingGaranti = 35,
        NA = 99
    }

    /// <summary>
    /// Backed by int, and VisitReport is 0, so it is also the default value.
    /// </summary>
    public enum ReportType
    {
        VisitReport = 0,
        ERVisitReport = 1,
        LabReport = 2,
        RadiologyReport = 3,
        ApprovalReport = 4,
        DischargeReport = 5,
        PrescriptionReport = 6,
        Radiology2Report = 7,
        AttachmentReport = 8,
        SickLeaveReport = 9,
        ADMISSION = 10,
        BILLING = 11,
        MEDICALHISTORY = 12,
        NA = 99
    }

    /// <summary>
    /// No explicit numbers are given: NotRequired is 0 and the default, Mandatory is 1 and Optional
    /// is 2.
    /// </summary>
    public enum UpgradeOptions : short
    {
        NotRequired,
        Mandatory,
        Optional
    }

    public enum PaymentCardType
    {
        MasterCard = 1,
        VisaCard = 2,
        MadaCard = 99,
    }

    /// <summary>
    /// UnAvailable is 0, so an unset byte status reads as UnAvailable.
    /// </summary>
    public enum PaymentTransactionStatus : byte
    {
        UnAvailable = 0,
        Done = 1,
        NeedInput = 2,
        Promotion =3,
        NeedPayment =4,
        PaymentCompleted =5,
        Failed = 6,
        Pending = 7,
        Cancelled = 8,
        Saved = 9,
        ReturnToSELLEZO = 10
    }
    public enum MessageType : byte
    {
        User = 0,
        ReplyOnUser = 1,
    }
    /// <summary>
    /// Full is 0 and the default, Auto is 1 and Verify is 2.
    /// </summary>
    public enum PaymentView
    {
        Full,
        Auto,
        Verify
    }
    /// <summary>
    /// Only NA is numbered, so Verification is 1 and Regular is 2.
    /// </summary>
    public enum PaymentType
    {
        NA = 0,
        Verification,
        Regular
    }
}
