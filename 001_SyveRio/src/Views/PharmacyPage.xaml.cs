using Plugin.Firebase.CloudMessaging;
using SyveRio.Model;
using SyveRio.RestServices;
using SyveRio.Shared;
using SyveRio.ViewModel;

namespace SyveRio.Views;

public partial class PharmacyPage : BasePage
{
	public PharmacyPage()
	{
		// Loads the XAML layout; named elements are null before this call.
		InitializeComponent();
	}    
}
