// Stand-in for the hospital's server: doctors, schedules, booking and check-in, and the other calls
// that a guest may make (contact us, chat, eligibility, news, pharmacy, vaccines).
using System.Globalization;
using SyveRio.Shared;
using SyveRio.Shared.Enums;

namespace SyveRio.Api;

public static partial class ApiServer
{
    static string Time(DateTime time) => time.ToString("hh:mm tt", CultureInfo.InvariantCulture);

    static SpecialtyLocation Location(Call x, Doctor doctor, int branchId) =>
        x.Store.D.Specialties.FirstOrDefault(s => s.Id == doctor.SpecialtyId)?.Locations.FirstOrDefault(l => l.BranchId == branchId);

    static void MapBooking(WebApplication app)
    {
        On(app, "POST", "/api/Specialty/read", false, x => x.Store.D.Specialties.Select(s => new SpecialtyModel
        {
            Id = s.Id,
            Name = x.L(s.Name, s.ArabicName),
            Branch = s.Branch,
            Locations = s.Locations
        }).ToList());
        On(app, "GET", "/api/doctor/read", false, x => x.Store.D.Doctors.Select(d => new DoctorModel
        {
            Id = d.Id, SpecialtyId = d.SpecialtyId, Name = x.L(d.Name, d.OtherLangName), OtherLangName = x.L(d.OtherLangName, d.Name), ImageUrl = d.ImageUrl, Position = d.Position,
            Specialty = x.L(d.Specialty, d.OtherLangSpecialty), OtherLangSpecialty = x.L(d.OtherLangSpecialty, d.Specialty), Flag = d.Flag, Sort = d.Sort, Rate = d.Rate,
            IsFavorite = x.Account?.Favorites.Contains(d.Id) == true, Schedules = d.Schedules, Branches = d.Branches, DoctorGender = d.DoctorGender
        }).ToList());
        On(app, "GET", "/api/Doctor/doctor", false, x => x.Store.D.Doctors.FirstOrDefault(d => d.Id == x.I("doctorId")) is { } d ? new DoctorModel
        {
            Id = d.Id, SpecialtyId = d.SpecialtyId, Name = x.L(d.Name, d.OtherLangName), OtherLangName = x.L(d.OtherLangName, d.Name), ImageUrl = d.ImageUrl, Position = d.Position,
            Specialty = x.L(d.Specialty, d.OtherLangSpecialty), OtherLangSpecialty = x.L(d.OtherLangSpecialty, d.Specialty), Flag = d.Flag, Sort = d.Sort, Rate = d.Rate,
            IsFavorite = x.Account?.Favorites.Contains(d.Id) == true, Schedules = d.Schedules, Branches = d.Branches, DoctorGender = d.DoctorGender
        } : null);
        On(app, "GET", "/api/doctor/about", false, x =>
            x.Store.D.Doctors.FirstOrDefault(d => d.Id == x.I("doctorId"))?.About.Select(a => new { Data = a.Content, a.Content, a.DetailsName, a.ArabicName }).ToList() is { } about
                ? about : Results.NotFound());
        On(app, "POST", "/api/doctor/favorite", true, x =>
        {
            var model = x.Read<DoctorFavoriteModel>();
            if (!x.Store.D.Doctors.Any(d => d.Id == model.DoctorId))
                return Results.NotFound();
            x.Account.Favorites.Remove(model.DoctorId);
            if (model.IsFavorite)
                x.Account.Favorites.Add(model.DoctorId);
            return true;
        });
        On(app, "GET", "/api/rad/types", false, x => x.Store.D.RadiologyTypes);
        On(app, "POST", "/api/appointment/getReason", false, x =>
            x.Store.D.Reasons.Where(r => r.SpecialtyId == 0 || r.SpecialtyId == x.I("specialty")).Select(r => new { r.Id, Name = x.L(r.Name, r.ArabicName) }).ToList());
        On(app, "POST", "/api/appointment/getschedule", false, x =>
        {
            var model = x.Read<ScheduleSearchModel>();
            var doctor = x.Store.D.Doctors.FirstOrDefault(d => d.Id == model.DoctorId);
            if (doctor == null)
                return new List<ScheduleModel>();
            // The booking page shows five days at a time: the first five from Start that have free slots.
            return x.Store.FreeSlots(doctor, model.BranchId, model.Start).GroupBy(s => s.Time.Date).Take(5).SelectMany(d => d).Select(s => new ScheduleModel
            {
                Id = Store.ScheduleId(doctor, s.Duty),
                Date = s.Time.Date,
                Time = s.Time.TimeOfDay.TotalMinutes,
                FromTime = Time(s.Time),
                Duration = doctor.SlotMinutes,
                BranchId = s.Duty.BranchId
            }).ToList();
        });
        On(app, "POST", "/api/appointment/external/getsNearestchedule", false, x =>
            x.Store.D.Doctors.Where(d => d.SpecialtyId == x.I("specality")).SelectMany(d => x.Store.FreeSlots(d, null, Store.Today).Take(3).Select(s => new AvailableNearsetSlots
            {
                DoctorId = d.Id,
                DoctorName = x.L(d.Name, d.OtherLangName),
                DoctorGender = d.DoctorGender,
                Schedule = Store.ScheduleId(d, s.Duty),
                ScheduleDate = s.Time.Date,
                ScheduleTime = s.Time,
                ScheduleEndTime = s.Time.AddMinutes(d.SlotMinutes),
                Duration = d.SlotMinutes,
                SELLEZOUnit = s.Duty.BranchId,
                ImageUrl = d.ImageUrl,
                Flag = d.Flag,
                Position = d.Position,
                Specialty = x.L(d.Specialty, d.OtherLangSpecialty)
            })).OrderBy(s => s.ScheduleTime).ToList());
        On(app, "POST", "/api/appointment/add", true, x =>
        {
            var model = x.Read<AddAppointmentModel>();
            var doctor = x.Store.D.Doctors.FirstOrDefault(d => d.Id == model.ScheduleId / 1000);
            var duty = doctor?.Schedules.ElementAtOrDefault(model.ScheduleId % 1000);
            var patient = x.Family.FirstOrDefault(p => p.Id == model.PatientId);
            if (duty == null || patient == null)
                return Results.NotFound();
            var time = model.Schedule.Date.AddMinutes(model.Slot);
            if (!x.Store.FreeSlots(doctor, duty.BranchId, time).Any(s => s.Duty == duty && s.Time == time))
                return Error(x.L("This time is no longer available; please choose another", "هذا الموعد غير متاح، يرجى اختيار موعد آخر"));
            if (x.Store.D.Appointments.Any(a => !a.Cancelled && a.PatientId == patient.Id && a.DoctorId == doctor.Id && a.Date == time.Date))
                return Error(x.L("The patient already has an appointment with this doctor on this day", "لدى المريض موعد مع هذا الطبيب في هذا اليوم"));
            var location = Location(x, doctor, duty.BranchId);
            var appointment = new Appointment
            {
                Id = x.Store.Next(x.Store.D.Appointments.Select(a => a.Id)),
                Doctor = doctor.Name, SpecialtyId = doctor.SpecialtyId, DoctorId = doctor.Id, DoctorGender = doctor.DoctorGender,
                PatientId = patient.Id, Patient = patient.EnglishName, BranchId = duty.BranchId, Specialty = doctor.Specialty,
                ImageUrl = doctor.ImageUrl, Flag = doctor.Flag, Position = doctor.Position, Location = location?.Location, Map = location?.Map,
                Date = time.Date, Time = time, Group = "Appointment", Fees = doctor.Fees
            };
            x.Store.D.Appointments.Add(appointment);
            return new AppointmentStatusModel
            {
                Message = x.L($"Your appointment with {doctor.Name} is booked for {time:yyyy-MM-dd} {Time(time)}", $"تم حجز موعدك مع {doctor.OtherLangName} في {time:yyyy-MM-dd} {Time(time)}"),
                VirtuaURL = duty.BranchId == 10 ? $"{x.Base}/meeting/{appointment.Id}" : null
            };
        });
        On(app, "POST", "/api/appointment/read", true, x =>
            x.Store.D.Appointments.Where(a => !a.Cancelled && x.Account.Patients.Contains(a.PatientId) && a.Date >= Store.Today)
                .OrderBy(a => a.Time).Select(x.Store.Refresh).Select(a =>
                {
                    var doctor = x.Store.D.Doctors.First(d => d.Id == a.DoctorId);
                    var named = a.Copy();
                    (named.Doctor, named.Specialty) = (x.L(doctor.Name, doctor.OtherLangName), x.L(doctor.Specialty, doctor.OtherLangSpecialty));
                    return named;
                }).Cast<AppointmentModel>().ToList());
        On(app, "POST", "/api/appointment/cancel", true, x =>
        {
            var appointment = x.Store.D.Appointments.FirstOrDefault(a => a.Id == x.I("appointmentId") && !a.Cancelled && x.Account.Patients.Contains(a.PatientId));
            if (appointment == null)
                return Results.NotFound();
            if (!x.Store.Refresh(appointment).AllowCancel)
                return Error(x.L("This appointment can no longer be cancelled", "لا يمكن إلغاء هذا الموعد"));
            appointment.Cancelled = true;
            return new AppointmentStatusModel { Message = x.L("Your appointment is cancelled", "تم إلغاء موعدك"), VirtuaURL = "" };
        });
        On(app, "POST", "/api/appointment/getcheckinstatus", true, x =>
        {
            var appointment = x.Store.D.Appointments.FirstOrDefault(a => a.Id == x.I("appointmentId") && !a.Cancelled && x.Account.Patients.Contains(a.PatientId));
            if (appointment == null)
                return Results.NotFound();
            x.Store.Refresh(appointment);
            return new AppointmentStatusModel
            {
                VirtuaURL = appointment.AllowVirtualMeeting ? $"{x.Base}/meeting/{appointment.Id}" : "",
                Message = appointment.CheckedIn ? x.L("You have already checked in", "تم تسجيل وصولك مسبقاً")
                    : !appointment.AllowCheckIn ? x.L("Check-in opens on the day of the appointment", "يتاح تسجيل الوصول في يوم الموعد") : ""
            };
        });
        On(app, "POST", "/api/appointment/arrive", true, x =>
        {
            var model = x.Read<AppointmentCheckInModel>();
            var appointment = x.Store.D.Appointments.FirstOrDefault(a => a.Id == model.AppointmentId && !a.Cancelled && x.Account.Patients.Contains(a.PatientId));
            if (appointment == null)
                return Results.NotFound();
            if (!x.Store.Refresh(appointment).AllowCheckIn)
                return new ServiceCheckInResponseModel(Status("Failed", PaymentTransactionStatus.UnAvailable), x.L("Check-in is not open for this appointment", "تسجيل الوصول غير متاح لهذا الموعد"), appointment.Id);
            if (appointment.Fees > 0)
            {
                var payment = x.Store.D.Payments.FirstOrDefault(p => p.Kind == "Appointment" && p.RefId == appointment.Id && !p.Paid) ?? Pay(x, "Appointment", appointment.Id, appointment.PatientId, appointment.Fees, $"{appointment.Doctor} - {appointment.Specialty}");
                return new ServiceCheckInResponseModel(Status("ReturnToSELLEZO", PaymentTransactionStatus.NeedPayment),
                    x.L($"Please pay {Store.Money(appointment.Fees)} SAR to complete the check-in", $"يرجى دفع {Store.Money(appointment.Fees)} ريال لإتمام تسجيل الوصول"), appointment.Id, appointment.Fees, appointment.Id, payment.Id);
            }
            appointment.CheckedIn = true;
            return new ServiceCheckInResponseModel(Status("Pending", PaymentTransactionStatus.Done), x.L("You have checked in; please wait to be called", "تم تسجيل وصولك، يرجى انتظار النداء"), appointment.Id, 0, appointment.Id);
        });
        On(app, "GET", "/api/vaccine/read", false, x => x.Store.D.Vaccines.Where(v => v.Branch == x.I("branch")).Cast<VaccineModel>().ToList());
        On(app, "POST", "/api/contactUs/nature/read", false, x => x.Store.D.Natures.Select(n => new { n.Id, n.Name, n.ArabicName, n.Group }).ToList());
        On(app, "POST", "/api/contactUs/type/read", false, x => x.Store.D.Types.Select(t => new { t.Id, t.Name, t.ArabicName, t.ContactUsNatureId }).ToList());
        On(app, "POST", "/api/contactUs/add", false, x =>
        {
            var model = x.Read<ContactUs>();
            if (string.IsNullOrWhiteSpace(model.Message) || x.Account == null && string.IsNullOrWhiteSpace(model.MobileNumber))
                return Error(x.L("Enter your message and your mobile number", "أدخل رسالتك ورقم جوالك"));
            var chat = new Chat
            {
                ContactUsId = x.Store.Next(x.Store.D.Chats.Select(c => c.ContactUsId)),
                AccountId = x.Account?.Id ?? 0,
                Type = x.Store.D.Types.FirstOrDefault(t => t.Id == model.ContactUsTypeId)?.Name ?? x.Store.D.Natures.FirstOrDefault(n => n.Id == model.ContactNatureId)?.Name,
                Subject = model.Subject ?? model.Name
            };
            chat.Messages.Add(new ChatDetailModel { MessageId = 1, ContactUsId = chat.ContactUsId, CreatedOn = Store.Now, MessageType = MessageType.User, Message = model.Message });
            x.Store.D.Chats.Add(chat);
            x.Store.Requests.Add(model);
            return true;
        });
        On(app, "GET", "/api/chat/list", true, x => x.Store.D.Chats.Where(c => c.AccountId == x.Account.Id).OrderByDescending(c => c.Messages.Max(m => m.CreatedOn)).Select(c => c.Messages.Last() is var last ? new
        {
            c.ContactUsId, MessageId = (int?)last.MessageId, c.Type, c.Subject, last.Message, last.MessageType, last.CreatedOn, last.MessageStatus, c.Status,
            Badge = c.Messages.Count(m => m.MessageType == MessageType.ReplyOnUser && m.MessageStatus == 0)
        } : null).ToList());
        On(app, "GET", "/api/chat/read", false, x =>
        {
            var chat = x.Store.D.Chats.FirstOrDefault(c => c.ContactUsId == x.I("contactusId"));
            if (chat == null)
                return Results.NotFound();
            var messages = chat.Messages.OrderBy(m => m.CreatedOn).Select(m => new ChatDetailModel { MessageId = m.MessageId, ContactUsId = m.ContactUsId, CreatedOn = m.CreatedOn, MessageType = m.MessageType, Message = m.Message, MessageStatus = m.MessageStatus }).ToList();
            chat.Messages.Where(m => m.MessageType == MessageType.ReplyOnUser).ToList().ForEach(m => m.MessageStatus = 1);
            return messages;
        });
        On(app, "POST", "/api/chat/add", false, x =>
        {
            var model = x.Read<ChatDetailModel>();
            var chat = x.Store.D.Chats.FirstOrDefault(c => c.ContactUsId == model.ContactUsId);
            if (chat == null)
                return Results.NotFound();
            if (chat.Status == 5)
                return Error(x.L("This conversation is closed", "هذه المحادثة مغلقة"));
            if (string.IsNullOrWhiteSpace(model.Message))
                return Error(x.L("Enter a message", "أدخل رسالة"));
            chat.Messages.Add(new ChatDetailModel
            {
                MessageId = x.Store.Next(chat.Messages.Select(m => m.MessageId)), ContactUsId = chat.ContactUsId,
                CreatedOn = model.CreatedOn == default ? Store.Now : model.CreatedOn, MessageType = MessageType.User, Message = model.Message
            });
            return true;
        });
        On(app, "GET", "/api/nphies/payerList/read", false, x => x.Store.D.Payers);
        On(app, "GET", "/api/nphies/checkAligibility", false, x =>
        {
            var patient = x.Store.D.Patients.FirstOrDefault(p => p.Id == x.I("patient"));
            var payer = x.Store.D.Payers.FirstOrDefault(p => p.Id == x.I("payer"));
            if (patient == null || payer == null)
                return Results.NotFound();
            var model = new EligibilityModel { TransactionName = "eligibility", ApiStatus = "200" };
            if (patient.PayerId != payer.Id || patient.InsuranceExpiry < Store.Today)
            {
                model.ErrorCode = "E01";
                model.Error = x.L($"No active policy with {payer.Name} for this patient", $"لا توجد وثيقة سارية لدى {payer.ArabicName} لهذا المريض");
                return model;
            }
            model.Insurance.Add(new Insurance
            {
                SiteEligibility = "eligible", PolicyNumber = patient.PolicyNumber, InsuranceCompanyName = x.L(payer.Name, payer.ArabicName), ClassName = "A",
                PolicyHolder = patient.EnglishName, IssueDate = patient.InsuranceExpiry.AddYears(-1), ExpiryDate = patient.InsuranceExpiry,
                DeductibleRate = "20%", MaxLimit = "500000", ApprovalLimit = 1000, BrandPercent = 20, BrandMaximum = 100, GenericPercent = 10, GenericMaximum = 50
            });
            return model;
        });
        On(app, "GET", "/api/homevisit/types", false, x => x.Store.D.HomeVisitTypes.Select(t => new { t.Id, Name = x.L(t.Name, t.ArabicName) }).ToList());
        On(app, "POST", "/api/homevisit/add", false, x =>
        {
            var model = x.Read<HomeVisitModel>();
            if (!x.Store.D.HomeVisitTypes.Any(t => t.Id == model.Type) || string.IsNullOrWhiteSpace(model.MobileNo))
                return Error(x.L("Choose the service and enter your mobile number", "اختر الخدمة وأدخل رقم جوالك"));
            x.Store.Requests.Add(model);
            return true;
        });
        On(app, "GET", "/api/news/read", false, x => x.Store.D.News.Where(n => n.DateOfShow <= Store.Now).OrderByDescending(n => n.DateOfShow).Take(10).ToList());
        On(app, "GET", "/api/news/all", false, x => x.Store.D.News.OrderByDescending(n => n.DateOfShow).ToList());
        On(app, "GET", "/api/notification/read", true, x =>
            x.Store.D.Notifications.Where(n => n.AccountId == x.Account.Id).OrderByDescending(n => n.Date).Cast<NotificationModel>().ToList());
        On(app, "GET", "/api/pharmacy/search", false, x =>
            x.Store.D.Pharmacy.Where(p => p.Medicine.Contains(x.Q("keyword").Trim(), StringComparison.OrdinalIgnoreCase)).Take(x.I("count") > 0 ? x.I("count") : 100).ToList());
    }

    public class ContactUs
    {
        public int ContactUsTypeId { get; set; }
        public int ContactNatureId { get; set; }
        public string Name { get; set; }
        public string Email { get; set; }
        public string Message { get; set; }
        public string MobileNumber { get; set; }
        public string Subject { get; set; }
        public int? PatientId { get; set; }
    }
}
