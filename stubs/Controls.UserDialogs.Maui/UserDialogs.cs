// Stand-in for Controls.UserDialogs.Maui: alerts and confirms go to the current page's own alert, which the phone answers;
// a toast or a loading message is printed, as a phone shows it for a moment.
namespace Controls.UserDialogs.Maui;

public interface IUserDialogs
{
	Task AlertAsync(string message, string title = null, string okText = null);
	Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null);
	void ShowToast(ToastConfig config);
	void ShowLoading(string title = null);
	void HideHud();
}

public class UserDialogs : IUserDialogs
{
	public static IUserDialogs Instance { get; set; } = new UserDialogs();

	static Page CurrentPage => Application.Current.Windows[0].Page;

	public Task AlertAsync(string message, string title = null, string okText = null)
		=> CurrentPage.DisplayAlertAsync(title, message, okText ?? "OK");

	public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null)
		=> CurrentPage.DisplayAlertAsync(title, message, okText ?? "OK", cancelText ?? "Cancel");

	/// <summary>
	/// Only the message is printed here; the position, duration and colours of the config are
	/// ignored, while the library shows the toast on screen with them.
	/// </summary>
	public void ShowToast(ToastConfig config) => Console.WriteLine($"[toast] {config.Message}");

	public void ShowLoading(string title = null) => Console.WriteLine($"[loading] {title}");

	public void HideHud() => Console.WriteLine("[loading done]");
}

public enum UserInterfaceStyle
{
	Light,
	Dark
}

public enum ToastPosition
{
	Top,
	Bottom
}

public class AlertConfig
{
	/// <summary>
	/// Nothing in this stub reads this style; the library applies it to the alerts it shows.
	/// </summary>
	public static UserInterfaceStyle? DefaultUserInterfaceStyle { get; set; }
}

public class ToastConfig
{
	public static TimeSpan DefaultDuration { get; set; } = TimeSpan.FromSeconds(3);
	public static ToastPosition DefaultPosition { get; set; } = ToastPosition.Bottom;
	public static Color DefaultBackgroundColor { get; set; }
	public static Color DefaultMessageColor { get; set; }

	public string Message { get; set; }
	public ToastPosition Position { get; set; } = DefaultPosition;
	public TimeSpan Duration { get; set; } = DefaultDuration;
	public Color BackgroundColor { get; set; } = DefaultBackgroundColor;
	public Color MessageColor { get; set; } = DefaultMessageColor;
}

public static class MauiAppBuilderExtensions
{
	public static MauiAppBuilder UseUserDialogs(this MauiAppBuilder builder, Action configure)
	{
		configure?.Invoke();
		builder.Services.AddSingleton(UserDialogs.Instance);
		return builder;
	}
}
