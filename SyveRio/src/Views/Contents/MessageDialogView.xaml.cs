/*
 * A dialog view for AiForms dialogs whose content is defined in its paired XAML markup.
 */
using AiForms.Dialogs;
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using SyveRio.ViewModels;

namespace SyveRio.Views.Contents
{
    public partial class MessageDialogView : DialogView
    {
        public MessageDialogView()
        {
            // Builds the XAML-declared elements, so it must run before they are used.
            InitializeComponent();
        }
    }
}
