using Android.Content;
using AndroidX.Core.App;
using SyveRio.Services.SettingsService;

namespace SyveRio.Platforms.Android.Services
{
    /// <summary>
    /// The app's notification state as Android reports it, and the system screen where the user changes it.
    /// </summary>
    public class SettingsService : ISettingsService
    {
        public void OpenNotificationSettings()
        {
            var context = global::Android.App.Application.Context;
            var intent = new Intent(global::Android.Provider.Settings.ActionAppNotificationSettings);
            intent.PutExtra(global::Android.Provider.Settings.ExtraAppPackage, context.PackageName);
            // Started from outside an activity, so it needs a task of its own.
            intent.AddFlags(ActivityFlags.NewTask);
            context.StartActivity(intent);
        }

        public Task<bool> AreNotificationsEnabledAsync()
        {
            return Task.FromResult(NotificationManagerCompat.From(global::Android.App.Application.Context).AreNotificationsEnabled());
        }
    }
}
