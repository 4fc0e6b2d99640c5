using Controls.UserDialogs.Maui;
using Newtonsoft.Json;
using Plugin.Fingerprint.Abstractions;
using SyveRio.Helpers.DataTemplates;
using SyveRio.Notifications;
using SyveRio.Services;
using Microsoft.Maui;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Storage;
using SyveRio.Models;
using SyveRio.Views.PopupDialog;
using System.Timers;
using SyveRio.Models.DeviceInfo;
using Microsoft.Maui.Controls;
using Plugin.Fingerprint;
using Application = Microsoft.Maui.Controls.Application;
using Timer = System.Timers.Timer;
using Microsoft.Maui.ApplicationModel;
using CommunityToolkit.Mvvm.ComponentModel;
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
