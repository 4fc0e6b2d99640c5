/*
 * Holds string constants, each one character from Unicode's Private Use Area. That area has no
 * standard glyph, so what appears on screen depends entirely on the font the text is drawn in. The
 * values run from U+E900 to U+E93A and are ordered neither by name nor by value. LiveStreaming and
 * Px share one value, so those two always render the same.
 */
namespace SyveRio.Helpers
{
    /// <summary>
    /// Every member is const, so the compiler copies each value into the code that uses it.
    /// Assemblies compiled against an older copy keep the old value until they are rebuilt. Const
    /// also lets these values appear in attributes and switch cases.
    /// </summary>
    public static class Icons
    {

        public const string arrowDown = "\ue910";
        public const string About = "\ue92d";
        public const string Ads = "\ue91f";
        public const string Blood = "\ue900";
        public const string Bell = "\ue93a";
        public const string back = "\ue92f";
        public const string Calendar = "\ue901";
        public const string CalendarBlack = "\ue902";
        public const string CalendarNumber = "\ue903";
        public const string CalendarSelectio = "\ue904";
        public const string ChatOnline = "\ue90a";
        public const string Chat = "\ue92a";
        public const string Clock = "\ue91e";
        public const string CheckEmpty = "\ue917";
        public const string CheckBoxcheck = "\ue919";
        public const string CreditCards = "\ue921";
        public const string ContactPhone = "\ue938";
        public const string Doctor = "\ue925";
        public const string Home = "\ue906";
        public const string Height = "\ue907";
        public const string HeartFill = "\ue908";
        public const string History = "\ue936";
        public const string Filter = "\ue934";
        public const string Heart = "\ue909";
        public const string Id = "\ue905";
        public const string Logout = "\ue90e";
        public const string Language = "\ue927";
        public const string Location = "\ue90b";
        /// <summary>
        /// Same character as Px below. When adding or changing a constant, check that the value is
        /// not already taken, unless a shared glyph is wanted.
        /// </summary>
        public const string LiveStreaming = "\ue920";
        public const string Login = "\ue90c";
        public const string More = "\ue90d";
        public const string MyFamily = "\ue90f";
        public const string next = "\ue92e";
        public const string News = "\ue92c";
        public const string NEWSNEW = "\ue939";
        public const string Notification = "\ue924";
        public const string NigheMode = "\ue929";
        public const string NotificationOff = "\ue923";
        public const string Phone = "\ue915";
        public const string Phone1 = "\ue92b";
        public const string Password = "\ue916";
        public const string Pencil = "\ue922";
        public const string Pills = "\ue937";
        public const string ProblemEmail = "\ue933";
        public const string Problem = "\ue932";
        /// <summary>
        /// Shares its character with LiveStreaming, so on screen the two cannot be told apart.
        /// </summary>
        public const string Px = "\ue920";
        public const string Plus = "\ue935";
        public const string Reminder = "\ue928";
        public const string Share = "\ue913";
        public const string Weight = "\ue911";
        public const string User = "\ue912";
        public const string Setting = "\ue91c";
        public const string Search = "\ue914";
        public const string saudiarabia = "\ue91d";
        public const string Delet = "\ue930";
        public const string Checks = "\ue931";

    }
}
