namespace SyveRio.Views
{
    /// <summary>
    /// The contact form: suggestions, complaints and requests; its view model is set in the XAML.
    /// </summary>
    public partial class ContactUsPage : BasePage
    {
        public ContactUsPage()
        {
            InitializeComponent();
        }
    }
}
