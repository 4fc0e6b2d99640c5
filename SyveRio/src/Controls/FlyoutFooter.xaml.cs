/*
 * Code-behind for a flyout footer view; the constructor loads its XAML layout.
 */
namespace SyveRio.Controls;

public partial class FlyoutFooter : ContentView
{
	public FlyoutFooter()
	{
		InitializeComponent();
	}
}
