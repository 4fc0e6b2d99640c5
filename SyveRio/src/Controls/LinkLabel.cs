/*
 * Declares a Label subtype that adds no members or behavior to Label.
 */
namespace SyveRio.Controls
{
    public class LinkLabel : Microsoft.Maui.Controls.Label
    {
        public LinkLabel()
        {
        }
    }
}
