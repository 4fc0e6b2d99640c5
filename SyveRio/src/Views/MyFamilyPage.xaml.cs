/*
 * Page code-behind deriving from BasePage, whose constructor only builds its XAML-declared layout.
 */
using System.Text.Json;
using Microsoft.Maui.Storage;
using SyveRio.Services;
using SyveRio.ViewModels;
using SyveRio.Helpers;

namespace SyveRio.Views;

public partial class MyFamilyPage : BasePage
{
    public MyFamilyPage()
    {
        // Builds the XAML elements, so it must run before any code touches them.
        InitializeComponent();
    }
}
