namespace SyveRio.Controls.WebView.Delegates
{
    /// <summary>
    /// Decides whether a web view goes on to the address it is navigating to.
    /// </summary>
    public delegate bool DecisionHandlerDelegate(string uri);
}
