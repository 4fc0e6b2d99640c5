/*
 * A page deriving from BasePage; its constructor only loads its XAML-defined UI.
 */
using SyveRio.ViewModels;
using Microsoft.Maui.Controls;

namespace SyveRio.Views;

public partial class NewsDetailPage : BasePage
{
	public NewsDetailPage()
	{
		InitializeComponent();
	}
}
