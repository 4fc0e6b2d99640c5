namespace SyveRio.Views
{
    /// <summary>
    /// The vital signs a patient can track, one tile each.
    /// </summary>
    public partial class MonitorVitalPage : BasePage
    {
        public MonitorVitalPage()
        {
            InitializeComponent();
        }
    }
}
