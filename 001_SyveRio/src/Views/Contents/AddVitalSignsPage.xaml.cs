using AiForms.Dialogs;
using AiForms.Dialogs.Abstractions;
using Newtonsoft.Json.Linq;
using SyveRio.Services;
using SyveRio.Shared.Models;

namespace SyveRio.Views.Contents;

public partial class AddVitalSignsPage : DialogView
{
    public AddVitalSignsPage()
    {
        // Loads the XAML layout; named elements are null until this runs.
        InitializeComponent();
    }
}
