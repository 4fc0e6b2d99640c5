/*
 * The page argument of InitLoadingPage is optional and defaults to null, while ShowLoadingPage
 * takes a busy flag.
 */
namespace SyveRio.Services.LoadingService
{
    public interface ILoadingPageService
    {
        void InitLoadingPage(ContentPage loadingIndicatorPage = null);
        void ShowLoadingPage(bool isBusy);
    }
}
