// Stand-in for the hospital's server data: accounts, patients, doctors and records held in memory,
// loaded from seed.json ("@N HH:mm" there is N days from today), with the rules the server applies.
using System.Globalization;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;
using SyveRio.Shared;
using SyveRio.Shared.Enums;

namespace SyveRio.Api;

public class Account
{
    public int Id { get; set; }
    public string UserName { get; set; }
    public string Password { get; set; }
    public string Mobile { get; set; }
    public List<int> Patients { get; set; } = new();
    public List<int> Favorites { get; set; } = new();
    public List<UserCards> Cards { get; set; } = new();
}

public class Patient : PatientModel
{
    public string NationalId { get; set; }
    public string Nationality { get; set; }
    public DateTime DateOfBirth { get; set; }
    public string Gender { get; set; }
    public string BloodType { get; set; }
    public int? PayerId { get; set; }
    public string Insurance { get; set; }
    public string PolicyNumber { get; set; }
    public DateTime InsuranceExpiry { get; set; }
    public decimal Balance { get; set; }
}

public class Specialty : SpecialtyModel
{
    public string ArabicName { get; set; }
}

public class Duty
{
    public int BranchId { get; set; }
    public string From { get; set; }
    public string To { get; set; }
    public List<int> Days { get; set; }
}

public class About
{
    public string DetailsName { get; set; }
    public string ArabicName { get; set; }
    public string Content { get; set; }
}

public class Doctor : DoctorModel
{
    public List<Duty> Duties { get; set; } = new();
    public int SlotMinutes { get; set; } = 20;
    public decimal Fees { get; set; }
    public List<About> About { get; set; } = new();
}

public class Appointment : AppointmentModel
{
    public decimal Fees { get; set; }
    public bool Cancelled { get; set; }
    public bool CheckedIn { get; set; }
    public Appointment Copy() => (Appointment)MemberwiseClone();
}

public class Service : RequestedServicesModel
{
    public int CaseVisitId { get; set; }
    /// <summary>Requested, Pending (waits for its payment) or Confirmed.</summary>
    public string State { get; set; }
    public decimal Fees { get; set; }
}

public class Visit : VisitModel
{
    public string Kind { get; set; }
    public string Report { get; set; }
}

public class Vital : PatientMonitorVitalsModel
{
    public int PatientSeq { get; set; }
    public bool ByDoctor { get; set; }
}

public class Lookup
{
    public int Id { get; set; }
    public string Name { get; set; }
    public string ArabicName { get; set; }
    public int Group { get; set; }
    public int ContactUsNatureId { get; set; }
    public int SpecialtyId { get; set; }
}

public class Invoice : InvoicesModel
{
    public int PatientId { get; set; }
    public decimal Amount { get; set; }
}

public class Notification : NotificationModel
{
    public int AccountId { get; set; }
}

public class Vaccine : VaccineModel
{
    public int Branch { get; set; }
}

public class News
{
    public int Id { get; set; }
    public string Title { get; set; }
    public string Content { get; set; }
    public string ThumbnailURL { get; set; }
    public string ImageUrl { get; set; }
    public DateTime DateOfShow { get; set; }
    public int ContentTypeId { get; set; }
}

public class Chat
{
    public int ContactUsId { get; set; }
    public int AccountId { get; set; }
    public string Type { get; set; }
    public string Subject { get; set; }
    public int Status { get; set; }
    public List<ChatDetailModel> Messages { get; set; } = new();
}

public class Payment
{
    public string Id { get; set; }
    public int AccountId { get; set; }
    public int PatientId { get; set; }
    public string Kind { get; set; }
    public int RefId { get; set; }
    public decimal Amount { get; set; }
    public string Description { get; set; }
    public DateTime Date { get; set; }
    public bool Paid { get; set; }
}

public class Data
{
    public List<Account> Accounts { get; set; }
    public List<Patient> Patients { get; set; }
    public List<Specialty> Specialties { get; set; }
    public List<Doctor> Doctors { get; set; }
    public List<RadiologyTypeModel> RadiologyTypes { get; set; }
    public List<Lookup> Reasons { get; set; }
    public List<Appointment> Appointments { get; set; }
    public List<Service> Services { get; set; }
    public List<Visit> Visits { get; set; }
    public List<MedicationModel> Medications { get; set; }
    public List<SickLeaveModel> SickLeaves { get; set; }
    public List<LabResult> LabResults { get; set; }
    public List<Lookup> VitalCodes { get; set; }
    public List<Vital> Vitals { get; set; }
    public List<Invoice> Invoices { get; set; }
    public List<News> News { get; set; }
    public List<Notification> Notifications { get; set; }
    public List<PayerModel> Payers { get; set; }
    public List<Vaccine> Vaccines { get; set; }
    public List<PharmacyModel> Pharmacy { get; set; }
    public List<Lookup> HomeVisitTypes { get; set; }
    public List<Lookup> Natures { get; set; }
    public List<Lookup> Types { get; set; }
    public List<Chat> Chats { get; set; }
    public List<Payment> Payments { get; set; }
}

public class Store
{
    public static DateTime Today => new(DateTime.Today.Ticks);
    public static DateTime Now => new(DateTime.Now.Ticks);

    public Data D { get; }
    public readonly Dictionary<string, int> Tokens = new();
    public readonly List<object> Requests = new();
    /// <summary>The devices' push tokens, each with the account it was registered for (null for a guest).</summary>
    public readonly Dictionary<string, int?> Devices = new();
    public readonly object Lock = new();
    /// <summary>The hospital's payment pages, as its general settings give them: 1 Hesabe, 2 HyperPay (--PaymentSource).</summary>
    public int PaymentSource { get; set; }

    public Store(string seedPath)
    {
        // "@-3 09:30" in the seed becomes a date 3 days before today at 09:30
        var text = Regex.Replace(File.ReadAllText(seedPath), "\"@(-?\\d+)(?: (\\d\\d:\\d\\d))?\"", m =>
            "\"" + Today.AddDays(int.Parse(m.Groups[1].Value)).Add(m.Groups[2].Success ? TimeSpan.Parse(m.Groups[2].Value) : TimeSpan.Zero).ToString("s") + "\"");
        D = JsonSerializer.Deserialize<Data>(text);
        foreach (var doctor in D.Doctors)
            doctor.Schedules = doctor.Duties.SelectMany(x => x.Days.Select(day => new DoctorDuty
            {
                BranchId = x.BranchId,
                ScheduleFrom = Today.AddDays(day).Add(TimeSpan.Parse(x.From)),
                ScheduleTo = Today.AddDays(day).Add(TimeSpan.Parse(x.To))
            })).OrderBy(x => x.ScheduleFrom).ToList();
        foreach (var lab in D.LabResults)
            lab.Count = lab.LabResultDetails.Count;
    }

    /// <summary>The test's own call: the gateway has taken the payment, and the server applies it.</summary>
    public bool MarkPaid(string transactionId)
    {
        lock (Lock)
        {
            var payment = D.Payments.FirstOrDefault(x => x.Id.Equals(transactionId, StringComparison.OrdinalIgnoreCase));
            if (payment == null || payment.Paid)
                return false;
            payment.Paid = true;
            payment.Date = Now;
            switch (payment.Kind)
            {
                case "Appointment":
                    D.Appointments.First(x => x.Id == payment.RefId).CheckedIn = true;
                    break;
                case "Service":
                    foreach (var service in D.Services.Where(x => x.CaseVisitId == payment.RefId && x.State == "Pending"))
                        service.State = "Confirmed";
                    break;
                case "Balance":
                    D.Patients.First(x => x.Id == payment.PatientId).Balance += payment.Amount;
                    break;
                case "Registration":
                    D.Accounts.First(x => x.Id == payment.AccountId).Cards.Add(new UserCards
                    {
                        Id = Guid.NewGuid().ToString("N"),
                        CardNumber = "**** **** **** " + Random.Shared.Next(1000, 10000),
                        CardType = PaymentCardType.VisaCard,
                        Token = Guid.NewGuid().ToString("N"),
                        AgreementId = payment.Id
                    });
                    break;
            }
            return true;
        }
    }

    public Account Account(string token) => token != null && Tokens.TryGetValue(token, out var id) ? D.Accounts.First(x => x.Id == id) : null;

    public List<Patient> Family(Account account) => D.Patients.Where(x => account.Patients.Contains(x.Id)).OrderByDescending(x => x.IsMain).ToList();

    public TokenModel SignIn(Account account)
    {
        var token = Guid.NewGuid().ToString("N");
        Tokens[token] = account.Id;
        var family = Family(account);
        var main = family.FirstOrDefault(x => x.IsMain) ?? family.FirstOrDefault();
        return new TokenModel
        {
            Id = account.Id,
            Token = token,
            Name = main?.EnglishName,
            ArabicName = main?.ArabicName,
            ExpiresOn = Now.AddDays(30),
            UserName = account.UserName,
            Mobile = account.Mobile,
            MRN = main?.MRN,
            Patients = family.Select(Plain).ToList()
        };
    }

    public static PatientModel Plain(Patient x) => new()
    {
        Id = x.Id, PatientId = x.PatientId, MRN = x.MRN, Mobile = x.Mobile, EnglishName = x.EnglishName, ArabicName = x.ArabicName,
        EnglishFirstName = x.EnglishFirstName, ArabicFirstName = x.ArabicFirstName, EnglishLastName = x.EnglishLastName,
        ArabicLastName = x.ArabicLastName, IsMain = x.IsMain
    };

    public static string Code() => Random.Shared.Next(1000, 10000).ToString();

    /// <summary>The SMS codes sent, to which mobile, oldest first.</summary>
    public readonly List<(string Mobile, string Code)> Texts = new();

    /// <summary>Sends a new code by SMS to the mobile.</summary>
    public string Sms(string mobile)
    {
        var code = Code();
        Texts.Add((mobile, code));
        // The text reaches the person at the server's console.
        Console.WriteLine($"(SMS to {mobile}: {code})");
        return code;
    }

    public int Next(IEnumerable<int> ids) => ids.DefaultIfEmpty(0).Max() + 1;

    public static int ScheduleId(Doctor doctor, DoctorDuty duty) => doctor.Id * 1000 + doctor.Schedules.IndexOf(duty);

    /// <summary>Free slots of a doctor's duties from a date on: a slot is free while no live appointment holds it.</summary>
    public IEnumerable<(DoctorDuty Duty, DateTime Time)> FreeSlots(Doctor doctor, int? branchId, DateTime from)
    {
        foreach (var duty in doctor.Schedules.Where(x => (branchId == null || x.BranchId == branchId) && x.ScheduleFrom.Date >= from.Date))
            for (var time = duty.ScheduleFrom; time.AddMinutes(doctor.SlotMinutes) <= duty.ScheduleTo; time = time.AddMinutes(doctor.SlotMinutes))
                if (time > Now && !D.Appointments.Any(x => !x.Cancelled && x.DoctorId == doctor.Id && x.Time == time))
                    yield return (duty, time);
    }

    /// <summary>The state that the appointment list shows: what may be done now.</summary>
    public Appointment Refresh(Appointment x)
    {
        x.AllowCancel = !x.CheckedIn && x.Time > Now;
        x.AllowCheckIn = !x.CheckedIn && x.Date.Date == Today;
        x.AllowVirtualMeeting = x.BranchId == 10 && x.Date.Date == Today;
        return x;
    }

    /// <summary>A small real PDF: one page of text lines in Helvetica.</summary>
    public static byte[] Pdf(string title, params string[] lines)
    {
        static string Esc(string s) => Regex.Replace(s ?? "", @"[^\x20-\x7E]", "?").Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
        var text = $"BT /F1 16 Tf 50 790 Td ({Esc(title)}) Tj /F1 11 Tf" + string.Concat(lines.Select(x => $" 0 -20 Td ({Esc(x)}) Tj")) + " ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {text.Length} >>\nstream\n{text}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var i = 0; i < objects.Length; i++)
        {
            offsets.Add(pdf.Length);
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = pdf.Length;
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(x => pdf.Append($"{x:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }

    public static string Money(decimal amount) => amount.ToString("0.00", CultureInfo.InvariantCulture);
}
