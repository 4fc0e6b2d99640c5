using Android.Content;
using Android.Views;
using Microsoft.Maui.Controls.Handlers.Compatibility;

namespace SyveRio.Platforms.Android.Control
{
    /// <summary>
    /// Draws a CustomViewCell's native row with a transparent background, so a tap leaves no
    /// highlight.
    /// </summary>
    public class CustomViewCellHandler : ViewCellRenderer
    {
        protected override global::Android.Views.View GetCellCore(Cell item, global::Android.Views.View convertView, ViewGroup parent, Context context)
        {
            var cell = base.GetCellCore(item, convertView, parent, context);
            cell.SetBackgroundColor(global::Android.Graphics.Color.Transparent);
            return cell;
        }
    }
}
