/*
 * Exposes a settable busy flag alongside an IsBusyChanged event for subscribers.
 */
namespace SyveRio.Services.LodingService
{
    public interface ILodingPageService
    {
        bool IsBusy { get; set; }
        event EventHandler IsBusyChanged;
    }
}
