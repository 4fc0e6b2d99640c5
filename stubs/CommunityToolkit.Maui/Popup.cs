// Stand-in for CommunityToolkit.Maui's Popup: shown as a modal page; ShowPopupAsync gives back what Close is called with.
namespace CommunityToolkit.Maui.Views;

public class Popup : ContentPage
{
	internal TaskCompletionSource<object> Result { get; } = new();

	public Size Size { get; set; }

	public async void Close(object result = null)
	{
		Result.TrySetResult(result);
		await Navigation.PopModalAsync();
	}
}

public static class PopupExtensions
{
	public static async Task<object> ShowPopupAsync(this Page page, Popup popup)
	{
		// Leaving the popup some other way (back) closes it with no result.
		popup.Disappearing += (sender, e) => popup.Result.TrySetResult(null);
		await page.Navigation.PushModalAsync(popup);
		return await popup.Result.Task;
	}
}
