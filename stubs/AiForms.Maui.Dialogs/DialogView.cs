// Stand-in for AiForms.Maui.Dialogs' DialogView: the app pushes its dialogs with PushModalAsync, so here a dialog is a page.
namespace AiForms.Dialogs;

public class DialogView : ContentPage
{
}
