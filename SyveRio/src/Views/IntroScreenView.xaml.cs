namespace SyveRio.Views;

/// <summary>
/// The welcome tour shown on the first launch of each app version.
/// </summary>
public partial class IntroScreenView : BasePage
{
	public IntroScreenView()
	{
		InitializeComponent();
	}
}
