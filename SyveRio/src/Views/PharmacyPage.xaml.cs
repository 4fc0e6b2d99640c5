/*
 * A page that only loads its XAML layout when it is constructed.
 */
using Plugin.Firebase.CloudMessaging;
using SyveRio.Shared;

namespace SyveRio.Views;

public partial class PharmacyPage : BasePage
{
	public PharmacyPage()
	{
		// Named XAML controls stay null until this runs.
		InitializeComponent();
	}    
}
