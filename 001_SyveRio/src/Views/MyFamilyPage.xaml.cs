using System.Text.Json;
using CommunityToolkit.Maui.Core;
using Microsoft.Maui.Storage;
using SyveRio.Services;
using SyveRio.HttpRepository;
using SyveRio.ViewModels;
using AiForms.Dialogs;
using SyveRio.Helpers;

namespace SyveRio.Views;

public partial class MyFamilyPage : BasePage
{
    public MyFamilyPage()
    {
        // Builds the XAML, which creates MyFamilyViewModel as the binding context.
        InitializeComponent();
    }
}
