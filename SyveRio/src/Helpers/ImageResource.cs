namespace SyveRio.Helpers
{
    /// <summary>
    /// An image embedded in the app, by its resource id: {helpers:ImageResource Some.Image.png}.
    /// </summary>
    [ContentProperty(nameof(Source))]
    public class ImageResource : IMarkupExtension<ImageSource>
    {
        public string Source { get; set; }

        public ImageSource ProvideValue(IServiceProvider serviceProvider)
        {
            return Source is null ? null : ImageSource.FromResource(Source, typeof(ImageResource).Assembly);
        }

        object IMarkupExtension.ProvideValue(IServiceProvider serviceProvider)
        {
            return ProvideValue(serviceProvider);
        }
    }
}
