/*
 * Android implementation of ILoadingPageService that shows a MAUI ContentPage as a full-screen
 * dialog the user cannot cancel. Initialization parents the page to the main page and lays it out
 * at the main page's size. It then gets the page's native view through GetOrCreateRenderer and
 * places it in a titleless Dialog with a transparent, undimmed window. ShowLoadingPage initializes
 * with a LoadingIndicatorPage on first use and then shows or hides that one dialog. The dialog is
 * hidden rather than dismissed, so later calls reuse the same dialog and view.
 */
using Android.App;
using SyveRio.Platforms.Android;
using SyveRio.Services.LoadingService;
using SyveRio.Views.Contents;
using Application = Microsoft.Maui.Controls.Application;
using Color = Android.Graphics.Color;

namespace SyveRio.Platforms
{
    public class LoadingPageService : ILoadingPageService
    {
        private global::Android.Views.View nativeView = null;
        private Dialog dialog = null;
        /// <summary>
        /// This flag is set only after the dialog is fully built; ShowLoadingPage checks it to
        /// decide whether initialization is still needed.
        /// </summary>
        private bool isInitialized = false;

        public void InitLoadingPage(ContentPage loadingIndicatorPage)
        {
            // A null page leaves everything uninitialized, so the next ShowLoadingPage call builds
            // a LoadingIndicatorPage instead.
            if (loadingIndicatorPage != null)
            {
                // Setup crucial properties
                loadingIndicatorPage.Parent = Application.Current.MainPage;
                // The page is not in the navigation stack, so it must be sized by hand to the main
                // page's current bounds before its native view is used.
                loadingIndicatorPage.Layout(new Rect(0, 0,
                    Application.Current.MainPage.Width,
                    Application.Current.MainPage.Height));

                // Properly acquire and setup the view with renderer
                var renderer = loadingIndicatorPage.GetOrCreateRenderer();
                nativeView = renderer.View;

                // Setup dialog with proper settings
                dialog = new Dialog(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity);
                dialog.RequestWindowFeature((int)global::Android.Views.WindowFeatures.NoTitle);
                // The back button cannot close the dialog, so only ShowLoadingPage(false) hides
                // it.
                dialog.SetCancelable(false);
                dialog.SetContentView(nativeView);

                // Configure window properties
                var window = dialog.Window;
                window.SetLayout(global::Android.Views.ViewGroup.LayoutParams.MatchParent,
                                global::Android.Views.ViewGroup.LayoutParams.MatchParent);
                window.ClearFlags(global::Android.Views.WindowManagerFlags.DimBehind);
                // The transparent background, together with the cleared dim flag, leaves only the
                // page's own content covering the screen.
                window.SetBackgroundDrawable(new global::Android.Graphics.Drawables.ColorDrawable(Color.Transparent));

                isInitialized = true;
            }
        }

        public void ShowLoadingPage(bool isBusy)
        {
            if (!isInitialized)
            {
                // Once initialized, the service keeps its first page and does not rebuild it on
                // later calls.
                InitLoadingPage(new LoadingIndicatorPage());
            }

            if (isBusy)
                dialog.Show();
            else
                dialog.Hide();
        }
    }
}
