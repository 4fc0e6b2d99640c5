/*
 * Code-behind for a popup dialog view whose layout comes from XAML.
 */
using AiForms.Dialogs;

namespace SyveRio.Views.Contents;

public partial class AIPopUp : DialogView
{
    public AIPopUp()
    {
        InitializeComponent();
    }
}
