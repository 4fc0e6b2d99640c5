/*
 * Dialog view whose layout comes entirely from its XAML markup.
 */
using AiForms.Dialogs;
using SyveRio.Services;

namespace SyveRio.Views.Contents;

public partial class AddVitalSignsPage : DialogView
{
    public AddVitalSignsPage()
    {
        // Builds the XAML layout; named controls stay null before this call.
        InitializeComponent();
    }
}
