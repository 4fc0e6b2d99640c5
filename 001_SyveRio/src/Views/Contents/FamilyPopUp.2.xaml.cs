using SyveRio.Helpers.DataTemplates;
using SyveRio.Services;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using SyveRio.Models;
using System.Timers;
using SyveRio.Models.DeviceInfo;
using Microsoft.Maui.Controls;
using Application = Microsoft.Maui.Controls.Application;
using Timer = System.Timers.Timer;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using System.CodeDom.Compiler;

namespace SyveRio.Views.Contents;

public partial class FamilyPopUp : BasePage
{
	/// <summary>
	/// The XAML sets the binding context to a new ConfirmDialogFamilyViewModel, so the picker,
	/// close icon, error label and Next button bind there; no state is passed through this
	/// constructor.
	/// </summary>
	public FamilyPopUp()
	{
		InitializeComponent();
	}
}
