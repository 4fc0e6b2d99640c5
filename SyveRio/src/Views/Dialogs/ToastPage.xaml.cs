/*
 * Sets up a toast popup for AiForms.Dialogs with a fixed pale background, full opacity, rounded
 * corners and a set display duration.
 */
using AiForms.Dialogs;

namespace SyveRio.Views.Dialogs;

public partial class ToastPage : ToastView
{
   public ToastPage()
	{
        InitializeComponent();
        container.BackgroundColor = Color.FromHex("#EDF3F3"); ;
        Duration = 4500;
        Opacity = 1;
        CornerRadius = 20;      
    }

    public override void Destroy()
    {
        base.Destroy();
    }

    public override void RunDismissalAnimation()
    {
        // Task.WhenAll with no tasks returns an already completed task, so no animation runs here.
        Task.WhenAll();
    }

    public override void RunPresentationAnimation()
    {
        Task.WhenAll();
    }
}
