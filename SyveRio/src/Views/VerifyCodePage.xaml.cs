namespace SyveRio.Views
{
    public partial class VerifyCodePage : global::SyveRio.Views.BasePage
    {
        /// <summary>
        /// Instantiate this page from XAML.
        /// </summary>
        public VerifyCodePage()
        {
            // Builds the XAML tree and creates the VerifyCodeViewModel binding context.
            this.InitializeComponent();
        }
    }
}
