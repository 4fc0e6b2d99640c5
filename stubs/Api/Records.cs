// Stand-in for the hospital's server: the patient's medical file (visits, reports, labs, vitals,
// sick leaves, invoices), requested services, payments and cards, and a plain stand-in AI answer.
using System.Net;
using System.Text.Json;
using SyveRio.Shared;
using SyveRio.Shared.Enums;

namespace SyveRio.Api;

public static partial class ApiServer
{
    static readonly string[] VisitPaths = { "visit/read", "lab/read", "discharge/read", "ervisit/read", "rad/read", "prescription/read", "approval/read", "otherreport/read", "otherreport/readHealthEduction", "visionMeasurement/read" };

    static Visit OwnVisit(Call x, string visitId) => x.Store.D.Visits.FirstOrDefault(v => v.VisitId == visitId && x.Account.Patients.Contains(v.PatientId));

    static string Html(string title, params string[] lines) =>
        $"<!DOCTYPE html><html><head><meta charset=\"utf-8\"><title>{WebUtility.HtmlEncode(title)}</title></head><body><h2>{WebUtility.HtmlEncode(title)}</h2>"
        + string.Concat(lines.Select(l => $"<p>{WebUtility.HtmlEncode(l)}</p>")) + "</body></html>";

    static string[] Lines(Visit v) => new[] { $"Patient: {v.Patient}", $"Doctor: {v.DoctorName}", $"Service: {v.Service}", $"Branch: {v.Branch}", $"Date: {v.VisitDate:yyyy-MM-dd HH:mm}", v.Report };

    static Payment Pay(Call x, string kind, int refId, int patientId, decimal amount, string description)
    {
        var payment = new Payment { Id = Guid.NewGuid().ToString(), AccountId = x.Account.Id, PatientId = patientId, Kind = kind, RefId = refId, Amount = amount, Description = description, Date = Store.Now };
        x.Store.D.Payments.Add(payment);
        return payment;
    }

    static void MapRecords(WebApplication app)
    {
        foreach (var path in VisitPaths)
            On(app, "POST", "/api/" + path, true, x =>
            {
                var filter = x.Read<MedicalFilterModel>();
                var patients = x.Patients(filter);
                return x.Store.D.Visits.Where(v => v.Kind == path && patients.Contains(v.PatientId) && (string.IsNullOrEmpty(filter.VisitId) || v.VisitId == filter.VisitId))
                    .OrderByDescending(v => v.VisitDate).Cast<VisitModel>().ToList();
            });
        On(app, "POST", "/api/", true, x => new List<VisitModel>());
        On(app, "POST", "/api/medication/read", true, x =>
        {
            var patients = x.Patients(x.Read<MedicalFilterModel>());
            return x.Store.D.Medications.Where(m => patients.Contains(m.PatientId)).OrderByDescending(m => m.VisitDate).ToList();
        });
        On(app, "POST", "/api/sickleave/read", true, x =>
        {
            var patients = x.Patients(x.Read<MedicalFilterModel>());
            return x.Store.D.SickLeaves.Where(s => patients.Contains(s.PatientId)).OrderByDescending(s => s.VisitDate).ToList();
        });
        On(app, "POST", "/api/sickleave/upload", true, x =>
        {
            var leave = x.Store.D.SickLeaves.FirstOrDefault(s => s.VisitId == x.Q("sickleaveId") && x.Account.Patients.Contains(s.PatientId));
            if (leave == null)
                return Results.NotFound();
            if (leave.Submitted == 1)
                return new { Status = false, Message = x.L("This sick leave was already sent", "تم إرسال هذه الإجازة مسبقاً") };
            leave.Submitted = 1;
            return new { Status = true, Message = x.L("The sick leave was sent", "تم إرسال الإجازة المرضية") };
        });
        On(app, "POST", "/api/lab/charts", true, x =>
        {
            var patients = x.Patients(x.Read<MedicalFilterModel>());
            return x.Store.D.LabResults.Where(l => patients.Contains(l.PatientId)).ToList();
        });
        On(app, "GET", "/api/visit/details", true, x => OwnVisit(x, x.Q("visitId")) is { } v && !string.IsNullOrEmpty(v.Report));
        On(app, "GET", "/api/visionMeasurement/details", true, x =>
            OwnVisit(x, x.Q("visitId")) is { } v ? new List<object> { new { Name = Html(v.Service, Lines(v)) } } : Results.NotFound());
        app.MapGet("/visitdetail/visitdetails", (HttpContext http, Store store) =>
        {
            lock (store.Lock)
                return store.D.Visits.FirstOrDefault(v => v.VisitId == http.Request.Query["visitId"]) is { } v ? Results.Content(Html(v.Service, Lines(v)), "text/html") : Results.NotFound();
        });
        On(app, "GET", "/api/report/read", true, x =>
        {
            if (OwnVisit(x, x.Q("id")) is { } v)
                return Store.Pdf($"{(ReportType)x.I("reportType")} {v.VisitId}", Lines(v));
            if (x.Store.D.SickLeaves.FirstOrDefault(s => s.VisitId == x.Q("id") && x.Account.Patients.Contains(s.PatientId)) is { } s)
                return Store.Pdf($"Sick leave {s.VisitId}", $"Patient: {s.Patient}", $"Doctor: {s.DoctorName}", $"Branch: {s.Branch}", $"From {s.FromDate:yyyy-MM-dd} to {s.ToDate:yyyy-MM-dd} ({s.Days} days)");
            return Results.NotFound();
        });
        On(app, "POST", "/api/invoice/read", true, x =>
        {
            var patients = x.Patients(x.Read<MedicalFilterModel>());
            return x.Store.D.Invoices.Where(i => patients.Contains(i.PatientId)).OrderByDescending(i => i.InvoiceDate).Cast<InvoicesModel>().ToList();
        });
        On(app, "GET", "/api/invoice/simplifiedpdf", true, x =>
            x.Store.D.Invoices.Any(i => i.InvoiceId == x.I("invoiceSysKey") && x.Account.Patients.Contains(i.PatientId)) ? $"{x.Base}/api/invoice/pdf/{x.I("invoiceSysKey")}" : Results.NotFound());
        app.MapGet("/api/invoice/pdf/{id:int}", (int id, Store store) =>
        {
            lock (store.Lock)
                return store.D.Invoices.FirstOrDefault(i => i.InvoiceId == id) is { } i
                    ? Results.File(Store.Pdf($"Simplified tax invoice {i.InvoiceId}", $"Kind: {i.InvoiceKind}", $"Patient: {i.PatientName} ({i.MRN})", $"Doctor: {i.Doctor} - {i.Specialty}",
                        $"Branch: {i.SELLEZOUnit}", $"Date: {i.InvoiceDate:yyyy-MM-dd} {i.InvoiceTime:HH:mm}", $"Total: {Store.Money(i.Amount)} SAR (VAT 15% included: {Store.Money(i.Amount * 15 / 115)})"), "application/pdf")
                    : Results.NotFound();
        });
        On(app, "GET", "/api/vitalsign/basic", true, x => x.Family.Select(p => new
        {
            p.PatientId,
            Name = x.L(p.EnglishName, p.ArabicName),
            Age = ((int)((Store.Today - p.DateOfBirth).TotalDays / 365.25)).ToString(),
            Height = x.Store.D.Vitals.Where(v => v.PatientSeq == p.PatientId && v.VitalCode == 1684).MaxBy(v => v.InsertedOn)?.Value?.ToString() ?? "-",
            Weight = x.Store.D.Vitals.Where(v => v.PatientSeq == p.PatientId && v.VitalCode == 1685).MaxBy(v => v.InsertedOn)?.Value?.ToString() ?? "-",
            p.BloodType
        }).ToList());
        On(app, "GET", "/api/vitalsign/monitor/codes", true, x => x.Store.D.VitalCodes.Select(c => new { c.Id, Name = x.L(c.Name, c.ArabicName) }).ToList());
        On(app, "GET", "/api/vitalsign/monitor/read", true, x =>
            x.Family.Any(p => p.PatientId == x.I("patientSeq")) ? x.Store.D.Vitals.Where(v => v.PatientSeq == x.I("patientSeq") && !v.ByDoctor).OrderByDescending(v => v.InsertedOn).Cast<PatientMonitorVitalsModel>().ToList() : Results.NotFound());
        On(app, "GET", "/api/vitalsign/monitor/doctor", true, x =>
            x.Store.D.Vitals.Where(v => v.ByDoctor && v.VitalCode == x.I("vitalId") && v.PatientSeq == x.I("patientSeq") && x.Family.Any(p => p.PatientId == v.PatientSeq))
                .OrderByDescending(v => v.InsertedOn).Select(v => new { AddedOn = v.InsertedOn, Value = v.Value?.ToString() }).ToList());
        On(app, "POST", "/api/vitalsign/monitor/add", true, x => AddVital(x, x.Read<AddPatientMonitorVitals>(), false) is var added && added is Vital ? true : added);
        On(app, "GET", "/api/vitalsign/read", true, x => x.Store.D.Vitals.Where(v => v.ByDoctor && x.Family.Any(p => p.PatientId == v.PatientSeq))
            .OrderByDescending(v => v.InsertedOn).Select(v => new VitalSign { PatientId = v.PatientSeq, Code = v.VitalCode, Description = v.VitalDescription, Value = v.Value?.ToString(), Date = v.InsertedOn ?? default }).ToList());
        On(app, "POST", "/api/vitalsign/add", true, x =>
        {
            var added = AddVital(x, x.Read<AddPatientMonitorVitals>(), true);
            if (added is not Vital vital)
                return added;
            return new VitalSign { PatientId = vital.PatientSeq, Code = vital.VitalCode, Description = vital.VitalDescription, Value = vital.Value?.ToString(), Date = vital.InsertedOn.Value };
        });
    }

    public class VitalSign
    {
        public int PatientId { get; set; }
        public int Code { get; set; }
        public string Description { get; set; }
        public string Value { get; set; }
        public DateTime Date { get; set; }
    }

    static object AddVital(Call x, AddPatientMonitorVitals model, bool byDoctor)
    {
        var code = x.Store.D.VitalCodes.FirstOrDefault(c => c.Id == model.Vital);
        if (!x.Family.Any(p => p.PatientId == model.PatientSeq))
            return Results.NotFound();
        if (code == null || model.Value <= 0)
            return Error(x.L("Enter a valid reading", "أدخل قراءة صحيحة"));
        var vital = new Vital
        {
            Seq = x.Store.Next(x.Store.D.Vitals.Select(v => v.Seq)), PatientSeq = model.PatientSeq, VitalCode = code.Id, VitalDescription = code.Name,
            Value = model.Value, InsertedOn = Store.Now, Note = model.Note, ByDoctor = byDoctor,
            SystolicValue = code.Id == 4520 ? (int)model.Value : null, DiastolicValue = code.Id == 4521 ? (int)model.Value : null
        };
        x.Store.D.Vitals.Add(vital);
        return vital;
    }

    static void MapPayments(WebApplication app)
    {
        On(app, "GET", "/api/services/read", true, x =>
            x.Store.D.Appointments.Any(a => a.CaseVisitId == x.I("caseVisitId") && x.Account.Patients.Contains(a.PatientId))
                ? x.Store.D.Services.Where(s => s.CaseVisitId == x.I("caseVisitId")).Cast<RequestedServicesModel>().ToList() : Results.NotFound());
        On(app, "POST", "/api/services/checkin", true, x =>
        {
            var model = x.Read<ServicesCheckInModel>();
            var appointment = x.Store.D.Appointments.FirstOrDefault(a => a.CaseVisitId == model.CaseVisitId && x.Account.Patients.Contains(a.PatientId));
            var chosen = x.Store.D.Services.Where(s => s.CaseVisitId == model.CaseVisitId && s.Group == model.Group && s.Enabled && model.Services.Any(c => c.Id == s.ServiceId)).ToList();
            if (appointment == null)
                return Results.NotFound();
            if (chosen.Count == 0)
                return Error(x.Store.D.Services.FirstOrDefault(s => s.CaseVisitId == model.CaseVisitId && s.Group == model.Group && !s.Enabled)?.Message ?? x.L("Choose a service", "اختر خدمة"));
            chosen.ForEach(s => s.Quantity = Math.Max(1, model.Services.First(c => c.Id == s.ServiceId).Quantity));
            var fees = chosen.Sum(s => s.Fees * s.Quantity);
            if (fees == 0)
            {
                chosen.ForEach(s => s.State = "Confirmed");
                return new ServiceCheckInResponseModel(Status("Saved", PaymentTransactionStatus.Done), x.L("Your request is saved", "تم حفظ طلبك"), model.CaseVisitId);
            }
            chosen.ForEach(s => s.State = "Pending");
            var payment = Pay(x, "Service", model.CaseVisitId, appointment.PatientId, fees, string.Join(", ", chosen.Select(s => s.ServiceName)));
            return new ServiceCheckInResponseModel(Status("Pending", PaymentTransactionStatus.NeedPayment),
                x.L($"Please pay {Store.Money(fees)} SAR for the requested services", $"يرجى دفع {Store.Money(fees)} ريال للخدمات المطلوبة"), model.CaseVisitId, fees, appointment.Id, payment.Id);
        });
        On(app, "GET", "/api/payment/cards", true, x => x.Account.Cards);
        On(app, "POST", "/api/payment/cards/delete", true, x => x.Account.Cards.RemoveAll(c => c.Id == x.Q("cardId")) > 0);
        On(app, "POST", "/api/payment/transaction/add", true, x =>
        {
            var model = x.Read<HyperPayTransaction>();
            var patient = x.Family.FirstOrDefault(p => p.Id.ToString() == model.PersonId);
            if (patient == null || model.Id == Guid.Empty)
                return Error(x.L("The payment could not be started", "تعذر بدء الدفع"));
            x.Store.D.Payments.Add(new Payment
            {
                Id = model.Id.ToString(), AccountId = x.Account.Id, PatientId = patient.Id, Kind = model.ResourceDescription == "Registration" ? "Registration" : "Payment",
                RefId = int.TryParse(model.ResourceKey, out var key) ? key : 0, Amount = model.Amount, Description = model.ResourceDescription, Date = Store.Now
            });
            return true;
        });
        On(app, "GET", "/api/payment/history", true, x => x.Store.D.Payments.Where(p => p.AccountId == x.Account.Id && p.Kind != "Registration").OrderByDescending(p => p.Date).Select(p =>
        {
            var appointment = x.Store.D.Appointments.FirstOrDefault(a => p.Kind == "Appointment" ? a.Id == p.RefId : a.CaseVisitId == p.RefId);
            return new
            {
                appointment?.Doctor, Specality = appointment?.Specialty, Patient = x.Store.D.Patients.First(q => q.Id == p.PatientId).EnglishName, p.Date, p.Amount,
                TransactionId = p.Id, TransactionType = p.Kind, StatusDescription = p.Paid ? x.L("Paid", "مدفوع") : x.L("Unpaid", "غير مدفوع")
            };
        }).ToList());
        On(app, "GET", "/api/payment/transaction/status", true, x =>
            x.Store.D.Payments.FirstOrDefault(p => p.AccountId == x.Account.Id && p.Id.Equals(x.Q("id"), StringComparison.OrdinalIgnoreCase)) is { } p ? new PaymentTransactionResponseModel
            {
                Status = p.Paid ? "Paid" : "Unpaid", Description = p.Description, Amount = Store.Money(p.Amount), TransactionId = p.Id,
                LanguageType = x.Ar ? LanguageType.Arabic : LanguageType.English, ReferenceNumber = p.Paid ? p.Id[..8] : null, CheckoutTime = p.Paid ? p.Date : null
            } : Results.NotFound());
        On(app, "POST", "/api/balance/add", true, x =>
        {
            var model = x.Read<AddBalanceModel>();
            if (!x.Family.Any(p => p.Id == model.PatientId) || model.Amount <= 0)
                return Error(x.L("Enter an amount", "أدخل المبلغ"));
            var payment = Pay(x, "Balance", model.PatientId, model.PatientId, model.Amount, model.Notes);
            return new PaymentTransactionAction(Status("ReturnToSELLEZO", PaymentTransactionStatus.NeedPayment), x.L("Continue to payment", "متابعة الدفع"), model.PatientId, model.Amount, 0, payment.Id)
            {
                PaymentURL = $"{x.Base}/Home/pay?id={payment.Id}"
            };
        });
        // The payment gateways' pages (HyperPay's under /Home, Hesabe's under /Hesabe): this stand-in takes
        // no card and leaves the payment unpaid; its link returns to the result page, where the app reads
        // the transaction's status
        app.MapGet("/{gateway:regex(^(Home|Hesabe)$)}/{page:regex(^(pay|Register|Result)$)}", (string page, HttpContext http, Store store) =>
        {
            lock (store.Lock)
                return store.D.Payments.FirstOrDefault(p => p.Id.Equals(http.Request.Query["id"], StringComparison.OrdinalIgnoreCase)) is { } p
                    ? Results.Content(page == "Result" ? Html("Result", $"{p.Description}: {Store.Money(p.Amount)} SAR", $"Status: {(p.Paid ? "paid" : "unpaid")}")
                        : Html(page == "pay" ? "Payment" : "Card registration", $"{p.Description}: {Store.Money(p.Amount)} SAR", "This stand-in payment page takes no payment.", "Status: unpaid")
                        .Replace("</body>", $"<a href=\"Result?id={p.Id}\">Return to the app</a></body>"), "text/html")
                    : Results.NotFound();
        });
        On(app, "POST", "/api/ai/explain", true, x =>
        {
            var input = x.Read<ChatParameter>().userInput ?? "";
            var words = input.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0)
                return Error(x.L("There is nothing to explain", "لا يوجد نص للشرح"));
            return x.L($"Stand-in answer: the text has {words.Length} words and begins: \"{string.Join(' ', words.Take(12))}\". Please discuss it with your doctor.",
                $"إجابة بديلة: النص من {words.Length} كلمة ويبدأ بـ \"{string.Join(' ', words.Take(12))}\". يرجى مناقشته مع طبيبك.");
        });
    }

    public class ChatParameter
    {
        public int tokens { get; set; }
        public string userInput { get; set; }
        public string model { get; set; }
    }
}
