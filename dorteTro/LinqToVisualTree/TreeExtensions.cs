using System.Collections.Generic;
using System.Windows;

namespace LinqToVisualTree
{
    /// <summary>
    /// Queries over the visual tree, walked through VisualTreeAdapter.
    /// </summary>
    public static class TreeExtensions
    {
        /// <summary>
        /// Every element below the given one, depth first.
        /// </summary>
        public static IEnumerable<DependencyObject> Descendants(this DependencyObject item)
        {
            ILinqTree<DependencyObject> adapter = new VisualTreeAdapter(item);
            foreach (DependencyObject child in adapter.Children())
            {
                yield return child;
                foreach (DependencyObject descendant in child.Descendants())
                    yield return descendant;
            }
        }
    }
}
