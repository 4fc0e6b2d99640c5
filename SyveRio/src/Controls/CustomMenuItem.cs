/*
 * Menu item with nested child items; Children starts as an empty list, non-null until reassigned.
 */
using System.Collections.Generic;
using Microsoft.Maui.Controls;

namespace SyveRio.Controls
{
    public class CustomMenuItem : MenuItem
    {
        public CustomMenuItem()
        {
            Children = new List<CustomMenuItem>();
        }

        public IEnumerable<CustomMenuItem> Children { get; set; }
    }
}
