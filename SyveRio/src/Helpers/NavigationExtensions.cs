/*
 * Attaches an argument object to a Page through a weak table, so the argument stays alive only as
 * long as the page does.
 */
using System.Runtime.CompilerServices;
using Microsoft.Maui.Controls;

namespace SyveRio.Helpers
{
    public static class NavigationExtensions
    {
        static readonly ConditionalWeakTable<Page, object> arguments =
            new ConditionalWeakTable<Page, object>();

        public static object GetNavigationArgs(this Page page)
        {
            object value = null;
            // Returns null when no argument was stored for the page.
            arguments.TryGetValue(page, out value);
            return value;
        }

        public static void SetNavigationArgs(
            this Page page, object args)
        {
            // ConditionalWeakTable.Add throws if the page already has an entry, so set arguments
            // once per page.
            arguments.Add(page, args);
        }
    }
}
