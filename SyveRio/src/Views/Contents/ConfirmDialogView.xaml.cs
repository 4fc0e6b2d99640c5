/*
 * A dialog view for AiForms.Dialogs whose constructor builds its XAML-declared layout.
 */
using AiForms.Dialogs;
using SyveRio.ViewModels;


namespace SyveRio.Views.Contents;

public partial class ConfirmDialogView : DialogView
{
    public ConfirmDialogView()
    {
        InitializeComponent();
    }
}
