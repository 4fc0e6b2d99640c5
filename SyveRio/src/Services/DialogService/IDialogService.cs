/*
 * Awaitable toast and confirm dialogs, where the caller supplies every text, including the button
 * labels.
 */
namespace SyveRio.Services.DialogService
{
    public interface IDialogService
    {
        Task ShowToastAsync(string message);
        Task<bool> ShowConfirmAsync(string message, string title, string buttonOk, string buttonCancel);
    }
}
