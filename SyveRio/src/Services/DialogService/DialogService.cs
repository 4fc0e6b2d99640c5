/*
 * Thin layer over UserDialogs.Instance for alerts, confirmations, toasts and a loading overlay, so
 * callers depend only on IDialogService. Alert and confirm return the library's task, so callers
 * can await the user's answer. The other methods complete without waiting on the dialog.
 */
using Controls.UserDialogs.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using SyveRio.Helpers;
using SyveRio.Views.Contents;

namespace SyveRio.Services.DialogService;

public class DialogService : IDialogService
{
    public Task ShowAlertAsync(string message, string title, string buttonLabel)
    {
        return UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
    }

    public Task<bool> ShowConfirmAsync(string message, string title, string buttonOk, string buttonCancel)
    {
        return UserDialogs.Instance.ConfirmAsync(message, title, buttonOk, buttonCancel);
    }

    public async Task ShowToastAsync(string message)
    {
        var color = Settings.ThemeName == "dark" ? "DarkToastBackground" : "DarkToastBackground";
        // The toast is queued on the main thread, so callers on a background thread can use it.
        // Its background is looked up by resource key in the application resources, and it stays
        // for eight seconds.
        Device.BeginInvokeOnMainThread(() =>
        {
            UserDialogs.Instance.ShowToast(new ToastConfig
            {
                Message = message,
                Position = ToastPosition.Bottom,
                Duration = TimeSpan.FromSeconds(8),
                BackgroundColor = (Color)Microsoft.Maui.Controls.Application.Current.Resources[color],
                MessageColor = Colors.Black
            });
        });
    }
    

    public async Task ShowLoadingAsync()
    {
        var loadingPage = new LoadingIndicatorPage();
        
        // HideLoadingAsync closes this overlay through HideHud.
        UserDialogs.Instance.ShowLoading("Loading....");
    }

    public async Task HideLoadingAsync()
    {
        UserDialogs.Instance.HideHud();
    }
}
