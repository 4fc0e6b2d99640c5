using System.ComponentModel;
using SyveRio.Services.BadgeCounterService;

namespace SyveRio.Helpers
{
    /// <summary>
    /// The count of notifications not yet seen, for the pages (resource "BadgeSetting") and the
    /// tab bar's badge.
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
                BadgeCounterService.SetCount(count);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// A notification arrived: one more to see.
        /// </summary>
        public void HandleChatMessage(ref Dictionary<string, string> data)
        {
            Count++;
        }
    }
}
