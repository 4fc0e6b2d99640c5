// Stand-in for the hospital's server: the HTTP calls that the app's services make (ref/endpoints.md),
// answered from the Store; payment pages are plain pages that take no payment (only Store.MarkPaid does).
using System.Text.Json;
using SyveRio.Shared;
using SyveRio.Shared.Enums;

namespace SyveRio.Api;

public record Call(HttpContext Http, Account Account, string Body, Store Store)
{
    public string Q(string name) => Http.Request.Query[name].ToString();
    public int I(string name) => int.TryParse(Q(name), out var value) ? value : 0;
    public T Read<T>() where T : new() => string.IsNullOrWhiteSpace(Body) ? new T() : JsonSerializer.Deserialize<T>(Body, ApiServer.Input) ?? new T();
    public bool Ar => (Q("language") + Q("lang")).ToLowerInvariant() is "arabic" or "2";
    public string L(string english, string arabic) => Ar && !string.IsNullOrEmpty(arabic) ? arabic : english;
    public string Base => $"{Http.Request.Scheme}://{Http.Request.Host}";
    public List<Patient> Family => Store.Family(Account);

    /// <summary>The account's patients that a filter names, or all of them when it names none.</summary>
    public List<int> Patients(MedicalFilterModel filter)
    {
        var own = Account.Patients;
        var asked = filter.filters?.Select(x => x.PatientId).ToList();
        return asked == null || asked.Count == 0 ? own : own.Intersect(asked).ToList();
    }
}

public static partial class ApiServer
{
    /// <summary>Answers carry the models' own names (PascalCase); requests are read in any casing.</summary>
    public static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = null, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };
    public static readonly JsonSerializerOptions Input = new() { PropertyNameCaseInsensitive = true };

    public static WebApplication Build(string[] args, string seedPath = null)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ApplicationName = typeof(ApiServer).Assembly.GetName().Name,
            ContentRootPath = AppContext.BaseDirectory
        });
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        var store = new Store(seedPath ?? Path.Combine(AppContext.BaseDirectory, "seed.json")) { PaymentSource = builder.Configuration.GetValue("PaymentSource", 2) };
        builder.Services.AddSingleton(store);
        var app = builder.Build();
        MapAccount(app);
        MapBooking(app);
        MapRecords(app);
        MapPayments(app);
        return app;
    }

    /// <summary>Starts the server on a loopback url (tests: port 0 is not allowed, pick a free one).</summary>
    public static async Task<WebApplication> Start(string url, string seedPath = null)
    {
        var app = Build(new[] { "--urls", url }, seedPath);
        await app.StartAsync();
        return app;
    }

    public static IResult Error(string message) => Results.Json(new List<ErrorModel> { new("", message) }, Json, statusCode: 400);

    static PaymentTransactionStatus Status(string name, PaymentTransactionStatus otherwise) =>
        Enum.TryParse<PaymentTransactionStatus>(name, out var status) ? status : otherwise;

    /// <summary>Maps one call: a token that the server does not know answers 401, and so does none where one is needed.</summary>
    static void On(WebApplication app, string verb, string path, bool user, Func<Call, object> handler) =>
        app.MapMethods(path, new[] { verb }, async (HttpContext http, Store store) =>
        {
            var header = http.Request.Headers.Authorization.ToString();
            var token = header.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? header[7..].Trim() : header.Trim();
            var body = await new StreamReader(http.Request.Body).ReadToEndAsync();
            try
            {
                lock (store.Lock)
                {
                    var account = store.Account(token);
                    if (account == null && (user || token != "" && token != "null"))
                        return Results.Unauthorized();
                    var result = handler(new Call(http, account, body == "null" ? "" : body, store));
                    return result as IResult ?? Results.Content(JsonSerializer.Serialize<object>(result, Json), "application/json", System.Text.Encoding.UTF8);
                }
            }
            catch (JsonException ex)
            {
                return Error(ex.Message);
            }
        });

    static void MapAccount(WebApplication app)
    {
        On(app, "POST", "/api/account/login", false, x =>
        {
            var model = x.Read<UserModel>();
            var account = x.Store.D.Accounts.FirstOrDefault(a => string.Equals(a.UserName, model.UserName, StringComparison.OrdinalIgnoreCase) && a.Password == model.Password);
            return account == null ? Error(x.L("Invalid user name or password", "اسم المستخدم أو كلمة المرور غير صحيحة")) : x.Store.SignIn(account);
        });
        On(app, "GET", "/api/settings/general", false, x => new
        {
            x.Store.PaymentSource,
            HyperPayURL = x.Base,
            ImagesBaseUrl = x.Base,
            URL = x.Base,
            Version = "1.0.0",
            UpgradeOption = UpgradeOptions.NotRequired
        });
        On(app, "POST", "/api/device/add", false, x =>
        {
            var model = x.Read<DeviceToken>();
            if (string.IsNullOrEmpty(model.NewDeviceToken))
                return false;
            // The new token replaces the old one, for the signed-in account (none for a guest).
            x.Store.Devices.Remove(model.OldDeviceToken ?? "");
            x.Store.Devices[model.NewDeviceToken] = x.Account?.Id;
            return true;
        });
        On(app, "GET", "/api/account/resend", false, x => x.Store.Sms(x.Q("mobile")));
        On(app, "POST", "/api/account/validate", false, x =>
        {
            var model = x.Read<ValidateModel>();
            if (string.IsNullOrEmpty(model.NationalId) && string.IsNullOrEmpty(model.MRN))
                return Error(x.L("Enter the national ID or the file number", "أدخل رقم الهوية أو رقم الملف"));
            var patient = x.Store.D.Patients.FirstOrDefault(p => !string.IsNullOrEmpty(model.NationalId) && p.NationalId == model.NationalId || !string.IsNullOrEmpty(model.MRN) && p.MRN == model.MRN);
            var owner = patient == null ? null : x.Store.D.Accounts.FirstOrDefault(a => a.Patients.Contains(patient.Id));
            if (patient != null && model.Mobile != patient.Mobile && model.Mobile != owner?.Mobile)
                return Error(x.L("This mobile number is not the one on this person's file", "رقم الجوال هذا ليس المسجل في ملف هذا الشخص"));
            // A guest who holds the account himself is shown his user name and may set his password again.
            var recover = x.Account == null && owner != null && patient.IsMain;
            if (owner != null && !recover)
                return Error(owner == x.Account ? x.L("This person is already in your family", "هذا الشخص مضاف إلى عائلتك")
                    : x.L("This person already has an account; sign in instead", "لهذا الشخص حساب، يرجى تسجيل الدخول"));
            return new ValidationResultModel
            {
                Code = x.Store.Sms(model.Mobile),
                ValidatationResult = recover ? ValidationResultType.ValidUser : patient == null ? ValidationResultType.NewPatient : ValidationResultType.ValidPatient,
                Profile = patient == null ? new ProfileModel { NationalId = model.NationalId, MobileNumber = model.Mobile } : new ProfileModel
                {
                    Id = patient.Id,
                    UserName = recover ? owner.UserName : null,
                    FirstName = patient.EnglishFirstName,
                    FamilyName = patient.EnglishLastName,
                    MobileNumber = patient.Mobile,
                    NationalId = patient.NationalId,
                    DateOfBirth = patient.DateOfBirth,
                    Gender = patient.Gender == "Female" ? Gender.Female : Gender.Male
                }
            };
        });
        On(app, "POST", "/api/account/validate2", false, x =>
        {
            var model = x.Read<ValidateModel>();
            var account = x.Store.D.Accounts.FirstOrDefault(a => a.Mobile == model.Mobile && x.Store.Family(a).Any(p => p.IsMain && p.NationalId == model.NationalId));
            if (account == null)
                return Error(x.L("No account has this mobile number and national ID", "لا يوجد حساب بهذا الجوال ورقم الهوية"));
            return new ValidationResultModel2
            {
                Code = x.Store.Sms(model.Mobile),
                PatientSeq = x.Store.Family(account).First(p => p.IsMain).PatientId,
                ValidatationResult = ValidationResultType.ValidUser,
                Token = x.Store.SignIn(account),
                NationalId = model.NationalId
            };
        });
        On(app, "POST", "/api/account/register", false, x =>
        {
            var model = x.Read<ProfileModel>();
            if (x.I("validationResult") == (int)ValidationResultType.ValidUser)
            {
                var holder = x.Store.D.Accounts.FirstOrDefault(a => model.Id != null && a.Patients.Contains(model.Id.Value));
                if (holder == null || string.IsNullOrEmpty(model.Password))
                    return Error(x.L("Enter a password", "أدخل كلمة المرور"));
                holder.Password = model.Password;
                return x.Store.SignIn(holder);
            }
            if (string.IsNullOrWhiteSpace(model.UserName) || string.IsNullOrEmpty(model.Password))
                return Error(x.L("Enter a user name and a password", "أدخل اسم المستخدم وكلمة المرور"));
            if (x.Store.D.Accounts.Any(a => string.Equals(a.UserName, model.UserName, StringComparison.OrdinalIgnoreCase)))
                return Error(x.L("This user name is taken", "اسم المستخدم مستخدم"));
            var patient = Join(x, model);
            if (patient is IResult error)
                return error;
            var account = new Account { Id = x.Store.Next(x.Store.D.Accounts.Select(a => a.Id)), UserName = model.UserName, Password = model.Password, Mobile = model.MobileNumber };
            ((Patient)patient).IsMain = true;
            account.Patients.Add(((Patient)patient).Id);
            x.Store.D.Accounts.Add(account);
            return x.Store.SignIn(account);
        });
        On(app, "POST", "/api/family/add", true, x =>
        {
            var patient = Join(x, x.Read<ProfileModel>());
            if (patient is Patient member)
            {
                member.IsMain = false;
                x.Account.Patients.Add(member.Id);
                return Store.Plain(member);
            }
            return patient;
        });
        On(app, "GET", "/api/account/family", true, x => x.Family.Select(Store.Plain).ToList());
        On(app, "GET", "/api/account/checkusername", true, x =>
            !string.IsNullOrWhiteSpace(x.Q("userName")) && !x.Store.D.Accounts.Any(a => string.Equals(a.UserName, x.Q("userName"), StringComparison.OrdinalIgnoreCase)));
        On(app, "POST", "/api/account/checkpassword", true, x => x.Read<UserModel>().Password == x.Account.Password);
        On(app, "POST", "/api/account/updateusername", true, x =>
        {
            var name = x.Read<UserModel>().UserName;
            if (string.IsNullOrWhiteSpace(name) || x.Store.D.Accounts.Any(a => a != x.Account && string.Equals(a.UserName, name, StringComparison.OrdinalIgnoreCase)))
                return Error(x.L("This user name is taken", "اسم المستخدم مستخدم"));
            x.Account.UserName = name;
            return true;
        });
        On(app, "POST", "/api/account/updatepassword", true, x =>
        {
            var password = x.Read<UserModel>().Password;
            if (string.IsNullOrEmpty(password))
                return Error(x.L("Enter a password", "أدخل كلمة المرور"));
            x.Account.Password = password;
            return true;
        });
        On(app, "GET", "/api/patient/details", true, x => x.Family.Select(p => new PatientDetailsModel
        {
            PatientId = p.Id,
            Nationality = p.Nationality,
            NationalId = p.NationalId,
            PatientName = x.L(p.EnglishName, p.ArabicName),
            DateOfBirth = p.DateOfBirth,
            Gender = p.Gender,
            GuarantorName = x.Family.First().EnglishName,
            Insurance = p.Insurance,
            InsuranceExpiry = p.InsuranceExpiry,
            FileNumber = p.MRN,
            IsMain = p.IsMain,
            PatientBalance = p.Balance
        }).ToList());
        On(app, "POST", "/api/family/delete", true, x =>
        {
            var patient = x.Family.FirstOrDefault(p => p.Id == x.I("patientId"));
            if (patient == null)
                return Results.NotFound();
            if (patient.IsMain)
                return Error(x.L("The account holder cannot be removed", "لا يمكن حذف صاحب الحساب"));
            return x.Account.Patients.Remove(patient.Id);
        });
    }

    /// <summary>The patient that a registration names: the file found by validate, or a new file.</summary>
    static object Join(Call x, ProfileModel model)
    {
        var patient = x.Store.D.Patients.FirstOrDefault(p => model.Id != null && p.Id == model.Id || !string.IsNullOrEmpty(model.NationalId) && p.NationalId == model.NationalId);
        if (patient != null && x.Store.D.Accounts.Any(a => a.Patients.Contains(patient.Id)))
            return Error(x.L("This person is already registered", "هذا الشخص مسجل"));
        if (patient != null)
            return patient;
        if (string.IsNullOrWhiteSpace(model.FirstName) || string.IsNullOrWhiteSpace(model.FamilyName) || string.IsNullOrWhiteSpace(model.NationalId))
            return Error(x.L("Enter the name and the national ID", "أدخل الاسم ورقم الهوية"));
        patient = new Patient
        {
            Id = x.Store.Next(x.Store.D.Patients.Select(p => p.Id)),
            PatientId = x.Store.Next(x.Store.D.Patients.Select(p => p.PatientId)),
            MRN = "MRN" + x.Store.Next(x.Store.D.Patients.Select(p => p.PatientId)),
            Mobile = model.MobileNumber,
            EnglishFirstName = model.FirstName,
            EnglishLastName = model.FamilyName,
            EnglishName = model.FirstName + " " + model.FamilyName,
            ArabicFirstName = model.FirstName,
            ArabicLastName = model.FamilyName,
            ArabicName = model.FirstName + " " + model.FamilyName,
            NationalId = model.NationalId,
            DateOfBirth = model.DateOfBirth ?? Store.Today,
            Gender = model.Gender == Gender.Female ? "Female" : "Male",
            Nationality = "Saudi"
        };
        x.Store.D.Patients.Add(patient);
        return patient;
    }
}
