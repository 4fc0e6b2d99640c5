/*
 * Content view whose constructor builds its layout from the paired XAML.
 */
using SyveRio.Models;
using SyveRio.Resources;

namespace SyveRio.Views.Templates;

public partial class UserTextTemplate : ContentView
{
    public UserTextTemplate()
    {
        // Named elements stay unset until this call runs.
        InitializeComponent();
    }
}
