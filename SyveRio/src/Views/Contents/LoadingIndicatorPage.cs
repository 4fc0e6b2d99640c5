namespace SyveRio.Views.Contents
{
    /// <summary>
    /// The busy overlay: a running indicator over a see-through page.
    /// </summary>
    public class LoadingIndicatorPage : ContentPage
    {
        public LoadingIndicatorPage()
        {
            BackgroundColor = Color.FromRgba(0, 0, 0, 0.4);
            Content = new ActivityIndicator
            {
                IsRunning = true,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center
            };
        }
    }
}
