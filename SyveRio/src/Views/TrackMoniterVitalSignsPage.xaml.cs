namespace SyveRio.Views
{
    /// <summary>
    /// One vital sign of one family member, as a chart and as a list of readings.
    /// </summary>
    public partial class TrackMoniterVitalSignsPage : BasePage
    {
        public TrackMoniterVitalSignsPage()
        {
            InitializeComponent();
        }
    }
}
