namespace SyveRio.Views
{
    /// <summary>
    /// One support conversation; its view model is set in the XAML and takes the conversation
    /// from the route's query.
    /// </summary>
    public partial class ChatDetailsPage : BasePage
    {
        public ChatDetailsPage()
        {
            InitializeComponent();
        }
    }
}
