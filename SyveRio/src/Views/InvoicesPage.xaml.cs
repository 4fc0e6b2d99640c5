/*
 * Code-behind for a page derived from BasePage; its constructor only builds the visual tree
 * declared in XAML, and the file holds no other logic or state.
 */
using AiForms.Dialogs;
using CommunityToolkit.Maui.Views;
using CommunityToolkit.Mvvm.Messaging;
using Microsoft.Maui.Graphics;
using SyveRio.Behaviors;
using SyveRio.Controls.EntryControl;
using SyveRio.Helpers;
using SyveRio.Resources;
using SyveRio.ViewModels;
using Microsoft.Maui.Controls;
using Label = Microsoft.Maui.Controls.Label;
using ImageButton = Microsoft.Maui.Controls.ImageButton;
using ProgressBar = Microsoft.Maui.Controls.ProgressBar;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using SyveRio.Views.Contents;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.ApplicationModel;
using UserDialogs = Controls.UserDialogs.Maui.UserDialogs;

namespace SyveRio.Views;


public partial class InvoicesPage : BasePage
{
  
    public InvoicesPage()
    {
        // InitializeComponent loads the page's XAML and creates its named elements, so any code
        // added here that uses those elements must come after this call.
        InitializeComponent();
    }
}
