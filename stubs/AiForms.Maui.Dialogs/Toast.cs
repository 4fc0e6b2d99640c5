// Stand-in for AiForms.Maui.Dialogs' Toast: builds the toast view over the caller's view model and keeps it shown for its Duration.
namespace AiForms.Dialogs;

public class Toast
{
	public static Toast Instance { get; } = new();

	// The toast on show now, for the phone to print; null when none is.
	public ToastView Shown { get; private set; }

	public void Show<TView>(object viewModel = null) where TView : ToastView, new()
	{
		var dispatcher = Application.Current?.Dispatcher;
		if (dispatcher == null)
		{
			return;
		}
		dispatcher.Dispatch(async () =>
		{
			var view = new TView { BindingContext = viewModel };
			Shown = view;
			view.RunPresentationAnimation();
			await Task.Delay(view.Duration);
			view.RunDismissalAnimation();
			view.Destroy();
			if (Shown == view)
			{
				Shown = null;
			}
		});
	}
}
