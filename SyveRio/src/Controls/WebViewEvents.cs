/*
 * Holder classes: a base with a sender object and two subclasses, each adding a property named e.
 */
namespace SyveRio.Controls
{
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
