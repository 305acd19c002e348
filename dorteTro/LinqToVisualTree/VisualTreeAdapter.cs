/*
 * Wraps one visual-tree node so that its children and parent can be read through ILinqTree, with
 * VisualTreeHelper queried afresh on each call.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;


namespace LinqToVisualTree
{
    /// <summary>
    /// Adapts the VisualTree into an ILinqTree so it be queried 
    /// </summary>
    public class VisualTreeAdapter : ILinqTree<DependencyObject>
    {
        DependencyObject _item;

        public VisualTreeAdapter(DependencyObject item)
        {
            _item = item;
        }

        #region ILinqTree<DependencyObject> Members

        public IEnumerable<DependencyObject> Children()
        {
            // Children are yielded lazily in index order, and the count is re-read on each pass.
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(_item); i++)
            {
                yield return VisualTreeHelper.GetChild(_item, i);
            }
        }

        public DependencyObject Parent
        {
            // Null at the root of the tree.
            get { return VisualTreeHelper.GetParent(_item); }
        }

        #endregion
    }
}
