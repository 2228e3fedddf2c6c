/*
 * Describes a tree of drawer entries, each with text, icon, link, level, an expanded flag and
 * child entries, and flattens such a tree into one sequence.
 */
using System.Collections.Generic;
using System.Linq;

namespace PrinoZa.Shared.Models
{
    public class DrawerItem
    {
        public int DrawerItemID { get; set; }
        public string Text { get; set; }
        public string Icon { get; set; }
        public bool Expanded { get; set; }
        public int Level { get; set; }
        public string Description { get; set; }
        public string URL { get; set; }
        public bool URLTarget { get; set; }
        public IEnumerable<DrawerItem> Children { get; set; }
        public bool IsAuthentic { get; set; }
    }

    public static class DrawerItemExtensions
    {
        public static IEnumerable<DrawerItem> Flatten(this IEnumerable<DrawerItem> items)
        {
            // Yields the given items first, then each item's descendants in turn, recursing
            // through Children. A null list, including a null Children, yields nothing. Example:
            // roots A and B, where A has child C, give A, B, C.
            return items == null
                   ? Enumerable.Empty<DrawerItem>()
                   : items.Concat(items.SelectMany(c => Flatten(c.Children)));
        }
    }
}
