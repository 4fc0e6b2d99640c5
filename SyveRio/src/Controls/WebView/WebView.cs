namespace SyveRio.Controls.WebView
{
    /// <summary>
    /// These have the same shape as the SyveRio.Controls classes but are separate types in another
    /// namespace.
    /// </summary>
    public class WebViewContentLoadedClass
    {
        public object sender { get; set; }
    }

    public class WebViewNavigatedClass : WebViewContentLoadedClass
    {
        public string e { get; set; }
    }

    public class WebViewNavigatingClass : WebViewContentLoadedClass
    {
        public SyveRio.Controls.WebView.Delegates.DecisionHandlerDelegate e { get; set; }
    }
}
