/*
 * Opens the notification settings, and asynchronously reports whether notifications are enabled.
 */
namespace SyveRio.Services.SettingsService
{
    public interface ISettingsService
    {
        void OpenNotificationSettings();

        Task<bool> AreNotificationsEnabledAsync();
    }
}
