/*
 * Reads and writes go straight to Preferences on each access, so no field holds a setting except
 * the in-memory caches. Scalar settings use typed Preferences calls. Objects and lists go through
 * GetObject and SetObject. The details of the signed-in user are derived from TokenModel, so
 * clearing TokenModel empties Token, IsLoggedIn, Name and the rest together. The cache properties
 * go through GetCache and SetCache, which share one dictionary guarded by a lock.
 */
using System.ComponentModel;
using System.Text.Json;
using Microsoft.Maui.Storage;
using SyveRio.Shared;

namespace SyveRio.Helpers
{
    /// <summary>
    /// The app's settings, kept in Preferences under the member names, so they survive a restart;
    /// lists and objects are stored as JSON, and each read of one gives a new copy, which is why
    /// callers write a changed list back. The signed-in user's details are read from TokenModel.
    /// DoctorList, Specialties, RadiologyTypes, VitalSigns and HomeHealthVisitTypes are caches
    /// held in memory for the life of the app, so their entries can be changed in place.
    /// </summary>
    public static class Settings
    {
        /// <summary>
        /// Only the ShowBadges setter raises this, with a null sender. Static bindings to any other
        /// setting are not refreshed when it changes.
        /// </summary>
        public static event PropertyChangedEventHandler StaticPropertyChanged;

        public static string BaseUrl
        {
            // Services build their endpoints by appending a path and query to this value. The
            // default applies until a value is stored.
            get => Preferences.Get(nameof(BaseUrl), "https://api.examplemedicalcenter.com");
            set => Preferences.Set(nameof(BaseUrl), value);
        }

        /// <summary>
        /// GeneralSettingsAPIService overwrites URL, ImagesBaseUrl, HyperPayURL and PaymentSource
        /// whenever the server returns settings.
        /// </summary>
        public static string URL
        {
            get => Preferences.Get(nameof(URL), "https://www.examplemedicalcenter.com");
            set => Preferences.Set(nameof(URL), value);
        }

        public static string ImagesBaseUrl
        {
            get => Preferences.Get(nameof(ImagesBaseUrl), "https://www.examplemedicalcenter.com");
            set => Preferences.Set(nameof(ImagesBaseUrl), value);
        }

        public static string HyperPayURL
        {
            get => Preferences.Get(nameof(HyperPayURL), "https://pay.examplemedicalcenter.com");
            set => Preferences.Set(nameof(HyperPayURL), value);
        }

        /// <summary>
        /// 1 pays on the Hesabe page, 2 on the HyperPay page; the general settings set it.
        /// </summary>
        public static int PaymentSource
        {
            // Reads 0 until the general settings have been stored once.
            get => Preferences.Get(nameof(PaymentSource), 0);
            set => Preferences.Set(nameof(PaymentSource), value);
        }

        public static TokenModel TokenModel
        {
            // Each read deserializes a new TokenModel, so changing one of its fields is kept only
            // after the object is assigned back. Assigning null removes the key.
            get => GetObject<TokenModel>(nameof(TokenModel));
            set => SetObject(nameof(TokenModel), value);
        }

        public static TokenModel BioMetricToken
        {
            // This is stored under its own key, so assigning null to TokenModel leaves it in
            // place.
            get => GetObject<TokenModel>(nameof(BioMetricToken));
            set => SetObject(nameof(BioMetricToken), value);
        }

        public static string Token => TokenModel?.Token;

        /// <summary>
        /// This is false both when no TokenModel is stored and when its Token is null or empty.
        /// </summary>
        public static bool IsLoggedIn => !string.IsNullOrEmpty(Token);

        /// <summary>
        /// Each of these derived properties deserializes the whole stored TokenModel again. Reading
        /// Name and then Mobile parses the JSON twice.
        /// </summary>
        public static string Name => TokenModel?.Name;

        public static string ArabicName => TokenModel?.ArabicName;

        public static string Mobile => TokenModel?.Mobile;

        public static string MRN => TokenModel?.MRN;

        public static string UserName
        {
            get => TokenModel?.UserName;
            set
            {
                // This reads, changes and writes back the token. For example, with a stored token,
                // setting UserName replaces only that field in the saved JSON. With no token
                // stored, the value is dropped.
                var token = TokenModel;
                if (token != null)
                {
                    token.UserName = value;
                    TokenModel = token;
                }
            }
        }

        public static bool Biometric
        {
            get => Preferences.Get(nameof(Biometric), false);
            set => Preferences.Set(nameof(Biometric), value);
        }

        public static bool UserNameAndPassword
        {
            get => Preferences.Get(nameof(UserNameAndPassword), false);
            set => Preferences.Set(nameof(UserNameAndPassword), value);
        }

        public static LanguageType Language
        {
            // The language is stored as an int. Casting a stored number with no matching
            // LanguageType member does not throw, and IsArabic is then false.
            get => (LanguageType)Preferences.Get(nameof(Language), (int)LanguageType.English);
            set => Preferences.Set(nameof(Language), (int)value);
        }

        public static bool IsArabic => Language == LanguageType.Arabic;

        public static string ThemeName
        {
            get => Preferences.Get(nameof(ThemeName), "light");
            set => Preferences.Set(nameof(ThemeName), value);
        }

        public static string FontFamily
        {
            // The cast to string selects the string overload of Preferences.Get, so the default is
            // null.
            get => Preferences.Get(nameof(FontFamily), (string)null);
            set => Preferences.Set(nameof(FontFamily), value);
        }

        public static bool Notifications
        {
            get => Preferences.Get(nameof(Notifications), false);
            set => Preferences.Set(nameof(Notifications), value);
        }

        public static bool Reminders
        {
            get => Preferences.Get(nameof(Reminders), false);
            set => Preferences.Set(nameof(Reminders), value);
        }

        public static bool PermissionsCalender
        {
            get => Preferences.Get(nameof(PermissionsCalender), false);
            set => Preferences.Set(nameof(PermissionsCalender), value);
        }

        public static string DeviceToken
        {
            get => Preferences.Get(nameof(DeviceToken), "");
            set => Preferences.Set(nameof(DeviceToken), value);
        }

        public static string OldDeviceToken
        {
            get => Preferences.Get(nameof(OldDeviceToken), "");
            set => Preferences.Set(nameof(OldDeviceToken), value);
        }

        public static int Badges
        {
            get => Preferences.Get(nameof(Badges), 0);
            set => Preferences.Set(nameof(Badges), value);
        }

        /// <summary>
        /// This is a separate key from Badges. Only this one updates the badge service and raises
        /// StaticPropertyChanged.
        /// </summary>
        public static int ShowBadges
        {
            get => Preferences.Get(nameof(ShowBadges), 0);
            set
            {
                // The value is stored before the badge service and the event run, so a handler
                // that reads ShowBadges sees the new count.
                Preferences.Set(nameof(ShowBadges), value);
                // The tab bar's badge follows.
                Services.BadgeCounterService.BadgeCounterService.SetCount(value);
                StaticPropertyChanged?.Invoke(null, new PropertyChangedEventArgs(nameof(ShowBadges)));
            }
        }

        /// <summary>
        /// Each read returns a freshly deserialized list. Adding to or removing from it changes
        /// nothing stored until the list is assigned back.
        /// </summary>
        public static List<PatientModel> FamilyList
        {
            get => GetObject<List<PatientModel>>(nameof(FamilyList));
            set => SetObject(nameof(FamilyList), value);
        }

        public static List<ContactUsNature> ContactUsNatures
        {
            get => GetObject<List<ContactUsNature>>(nameof(ContactUsNatures));
            set => SetObject(nameof(ContactUsNatures), value);
        }

        public static List<ContactUsType> ContactUsTypes
        {
            get => GetObject<List<ContactUsType>>(nameof(ContactUsTypes));
            set => SetObject(nameof(ContactUsTypes), value);
        }

        /// <summary>
        /// The caches live only in memory. A read returns the stored instance itself, so a change
        /// to it is seen by every later reader without a write.
        /// </summary>
        public static List<Models.DoctorModel> DoctorList
        {
            get => GetCache<List<Models.DoctorModel>>(nameof(DoctorList));
            set => SetCache(nameof(DoctorList), value);
        }

        public static List<SpecialtyModel> Specialties
        {
            get => GetCache<List<SpecialtyModel>>(nameof(Specialties));
            set => SetCache(nameof(Specialties), value);
        }

        public static List<RadiologyTypeModel> RadiologyTypes
        {
            get => GetCache<List<RadiologyTypeModel>>(nameof(RadiologyTypes));
            set => SetCache(nameof(RadiologyTypes), value);
        }

        /// <summary>
        /// Each cache setter stores a value of its own property's type, so the cast in GetCache
        /// matches on the way back.
        /// </summary>
        public static IEnumerable<VitalSignBasicModel> VitalSigns
        {
            get => GetCache<IEnumerable<VitalSignBasicModel>>(nameof(VitalSigns));
            set => SetCache(nameof(VitalSigns), value);
        }

        public static List<LookupModel> HomeHealthVisitTypes
        {
            get => GetCache<List<LookupModel>>(nameof(HomeHealthVisitTypes));
            set => SetCache(nameof(HomeHealthVisitTypes), value);
        }

        /// <summary>
        /// A missing key and an empty string both give null. Malformed JSON makes JsonSerializer
        /// throw a JsonException to the caller.
        /// </summary>
        static T GetObject<T>(string key) where T : class
        {
            var json = Preferences.Get(key, (string)null);
            return string.IsNullOrEmpty(json) ? null : JsonSerializer.Deserialize<T>(json);
        }

        /// <summary>
        /// Removing the key instead of serializing null means a later GetObject sees no value and
        /// returns null.
        /// </summary>
        static void SetObject<T>(string key, T value) where T : class
        {
            if (value == null)
                Preferences.Remove(key);
            else
                Preferences.Set(key, JsonSerializer.Serialize(value));
        }

        /// <summary>
        /// The dictionary is also the lock object. cacheStore records which Preferences instance
        /// the entries were filled under.
        /// </summary>
        static readonly Dictionary<string, object> cache = new();
        static IPreferences cacheStore;

        /// <summary>
        /// The caches belong to the Preferences they were filled under: an app started on other
        /// Preferences starts with empty caches, as after a restart.
        /// </summary>
        static Dictionary<string, object> Cache
        {
            get
            {
                // On the first access cacheStore is null, so the empty dictionary is cleared and
                // Preferences.Default is recorded. Later accesses under the same instance return
                // the dictionary unchanged.
                if (cacheStore != Preferences.Default)
                {
                    cache.Clear();
                    cacheStore = Preferences.Default;
                }
                return cache;
            }
        }

        static T GetCache<T>(string key) where T : class
        {
            // The lock covers the store check as well, because the Cache getter may clear the
            // dictionary. A missing key returns null.
            lock (cache)
                return Cache.TryGetValue(key, out var value) ? (T)value : null;
        }

        static void SetCache(string key, object value)
        {
            // A second write to the same key replaces the earlier value. Storing null leaves an
            // entry that reads back as null.
            lock (cache)
                Cache[key] = value;
        }
    }
}
