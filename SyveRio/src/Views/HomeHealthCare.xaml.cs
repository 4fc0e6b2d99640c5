/*
 * Code-behind for a XAML page, deriving from BasePage; the constructor loads its markup-defined
 * controls.
 */
using SyveRio.Extensions;
using SyveRio.ViewModels;
using System.ComponentModel.DataAnnotations;

namespace SyveRio.Views;

public partial class HomeHealthCare : BasePage
{
    public HomeHealthCare()
	{
		InitializeComponent();
	}
}
