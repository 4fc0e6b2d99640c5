namespace SyveRio.Services.LodingService
{
    /// <summary>
    /// Holds the app's busy flag and tells the view each time it changes.
    /// </summary>
    public class LodingPageService : ILodingPageService
    {
        bool isBusy;

        public bool IsBusy
        {
            get => isBusy;
            set
            {
                if (isBusy == value)
                    return;
                isBusy = value;
                IsBusyChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        public event EventHandler IsBusyChanged;
    }
}
