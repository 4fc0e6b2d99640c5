/*
 * Shell subclass whose bindable MenuItems sequence drives the flyout: each change runs a callback
 * that rebuilds Shell.Items from the new sequence.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace SyveRio.Controls
{
    public class CustomShell : Shell
    {
        public static readonly BindableProperty MenuItemsProperty = BindableProperty.Create(nameof(MenuItems), typeof(IEnumerable<CustomMenuItem>), typeof(CustomShell), null, BindingMode.TwoWay, null, null, (b, o, n) =>
        {
            var self = b as CustomShell;
            // Replaces the whole flyout on every assignment; a null value leaves it empty.
            self.Items.Clear();
            var items = (IEnumerable<CustomMenuItem>)n ?? new List<CustomMenuItem>();
            foreach (var item in items)
            {
                // Items are added in enumeration order, so the flyout keeps the bound sequence's
                // order.
                self.Items.Add(item);
            }
        });



        /// <summary>
        /// Adding to or removing from the same collection instance does not rebuild the flyout;
        /// only assigning a different value runs the callback.
        /// </summary>
        public IEnumerable<CustomMenuItem> MenuItems
        {
            get { return (IEnumerable<CustomMenuItem>)GetValue(MenuItemsProperty); }
            set { SetValue(MenuItemsProperty, value); }
        }
    }
}
