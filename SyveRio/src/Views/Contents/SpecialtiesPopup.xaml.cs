/*
 * Shows a popup whose bindings resolve against whatever view model the caller passes.
 */
using CommunityToolkit.Maui.Views;
using SyveRio.Models;

namespace SyveRio.Views.Contents
{
    public partial class SpecialtiesPopup : Popup
    {
        public SpecialtiesPopup(object viewModel)
        {
            InitializeComponent();
            BindingContext = viewModel;
        }
    }
}
