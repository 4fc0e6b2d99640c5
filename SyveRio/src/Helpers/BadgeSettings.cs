using System.ComponentModel;

namespace SyveRio.Helpers
{
    /// <summary>
    /// The count of notifications not yet seen, for the pages (resource "BadgeSetting"); the tab
    /// bar's badge follows Settings.ShowBadges.
    /// </summary>
    public class BadgeSettings : INotifyPropertyChanged
    {
        public static BadgeSettings Instance { get; } = new BadgeSettings();

        int count;

        public int Count
        {
            get => count;
            set
            {
                count = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Count)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A notification arrived: one more to see.
        /// </summary>
        public void HandleNotification(ref Dictionary<string, string> data)
        {
            Count++;
        }
    }
}
