/*
 * Code-behind for a BasePage whose constructor only builds its XAML-declared layout.
 */
using SyveRio.Models;
using SyveRio.ViewModels;

namespace SyveRio.Views
{
    public partial class VisitDetailPage : BasePage
    {
        public VisitDetailPage()
        {
            InitializeComponent();
        }
    }
}
