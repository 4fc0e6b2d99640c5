namespace SyveRio.Controls
{
    /// <summary>
    /// A view cell that CustomViewCellHandler draws on Android without the selection highlight.
    /// </summary>
    public class CustomViewCell : ViewCell
    {
    }
}
