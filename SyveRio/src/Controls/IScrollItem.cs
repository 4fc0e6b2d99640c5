namespace SyveRio.Controls
{
    /// <summary>
    /// An item that ExtendedCollectionView can scroll to, as its Config says.
    /// </summary>
    public interface IScrollItem
    {
        ScrollToConfiguration Config { get; set; }
    }

    /// <summary>
    /// An item of a grouped list that ExtendedCollectionView can scroll to, within GroupValue.
    /// </summary>
    public interface IGroupScrollItem
    {
        ScrollToConfiguration Config { get; set; }
        object GroupValue { get; set; }
    }

    /// <summary>
    /// Marks an item that can be set as ExtendedCollectionView.ScrollToItemWithConfig.
    /// </summary>
    public interface IConfigurableScrollItem
    {
    }

    public interface IImageSourceValidator
    {
        Task<bool> IsImageSourceValidAsync(ImageSource source);
    }
}
