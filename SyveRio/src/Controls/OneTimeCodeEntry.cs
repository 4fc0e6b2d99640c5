/*
 * Declares an Entry subtype that adds no members or behavior to Entry.
 */
namespace SyveRio.Controls
{
    public class OneTimeCodeEntry : Microsoft.Maui.Controls.Entry
    {
        public OneTimeCodeEntry()
        {
        }
    }
}
