using CommunityToolkit.Maui.Behaviors;
using SyveRio.Extensions;
using SyveRio.Utility;
using SyveRio.Utility.Classes;
using SyveRio.Utility.SELLEZOValidation;
using SyveRio.ViewModels;
using System.ComponentModel.DataAnnotations;
using SyveRio.Shared.Utilities;

namespace SyveRio.Views;

public partial class HomeHealthCare : BasePage
{
    /// <summary>
    /// Builds the page's XAML layout; controls are only usable after InitializeComponent returns.
    /// </summary>
    public HomeHealthCare()
	{
		InitializeComponent();
	}
}
