namespace SyveRio.Views.Contents;

/// <summary>
/// The busy overlay pushed modally while a view model is busy; it blocks input until popped.
/// </summary>
public partial class LoadingIndicatorPage : ContentPage
{
	public LoadingIndicatorPage()
	{
		InitializeComponent();
	}

	// The back key does not close the overlay; the view model pops it when the work is done.
	protected override bool OnBackButtonPressed() => true;
}
