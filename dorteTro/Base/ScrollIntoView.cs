/*
 * Keeps a list inside a ScrollViewer scrolled to its selected or focused item, treating all items
 * as one size along the scroll axis. When the viewer loads, a GotFocus handler is put on each
 * element under it and a ListBox among them is stored in a field. The viewer then scrolls to the
 * selected item. Focusing a hooked element later selects that element's data item and scrolls to
 * it, on the axis Orientation chooses.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;
using LinqToVisualTree;

namespace dorteTro.Base
{
    public class ScrollIntoView : Behavior<ScrollViewer>
    {
        public static readonly DependencyProperty ElementHeightProperty =
            DependencyProperty.Register("ElementHeight", typeof(double), typeof(ScrollIntoView), null);

        /// <summary>
        /// Size of one list item along the scroll axis; each offset steps by this amount per item
        /// index.
        /// </summary>
        public double ElementHeight
        {
            get { return (double)this.GetValue(ElementHeightProperty); }
            set { this.SetValue(ElementHeightProperty, value); }
        }

        public static readonly DependencyProperty BorderHeightProperty =
            DependencyProperty.Register("BorderHeight", typeof(double), typeof(ScrollIntoView), null);

        /// <summary>
        /// Half of this value is added to every computed offset.
        /// </summary>
        public double BorderHeight
        {
            get { return (double)this.GetValue(BorderHeightProperty); }
            set { this.SetValue(BorderHeightProperty, value); }
        }

        public static readonly DependencyProperty OrientationProperty =
    DependencyProperty.Register("Orientation", typeof(Orientation), typeof(ScrollIntoView), null);

        public Orientation Orientation
        {
            get { return (Orientation)this.GetValue(OrientationProperty); }
            set { this.SetValue(OrientationProperty, value); }
        }

        protected override void OnAttached()
        {
            base.OnAttached();
            AssociatedObject.Loaded += this.AssociatedObject_Loaded;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            AssociatedObject.Loaded -= this.AssociatedObject_Loaded;
            // The descendants are walked again, as in AssociatedObject_Loaded, so the handlers
            // added there come off.
            var fes = AssociatedObject.Descendants();
            foreach (FrameworkElement fe in fes)
            {
                fe.GotFocus -= this.control_GotFocus;
            }
        }

        private void AssociatedObject_Loaded(object sender, RoutedEventArgs e)
        {
            // Every descendant gets one focus handler, also when loaded again, and the last ListBox
            // found by exact type name is the one used; derived list types are not matched.
            var fes = AssociatedObject.Descendants();
            foreach (FrameworkElement fe in fes)
            {
                fe.GotFocus -= this.control_GotFocus;
                fe.GotFocus += this.control_GotFocus;
                if (fe.GetType().Name == "ListBox")
                    listbox = fe as ListBox;
            }

            double sendValue = 0;
            if (listbox != null)
            {
                // Example: the selected item at index 3, with ElementHeight 50 and BorderHeight
                // 10, gives 3 × 50 + 5 = 155.
                sendValue = listbox.Items.IndexOf(listbox.SelectedItem) * this.ElementHeight + (this.BorderHeight / 2);

                ScrollViewer scroll = this.AssociatedObject;
                if (this.Orientation == Orientation.Vertical)
                    scroll.ScrollToVerticalOffset(sendValue);
                else
                    scroll.ScrollToHorizontalOffset(sendValue);
            }
        }
        /// <summary>
        /// Set only by AssociatedObject_Loaded and read by control_GotFocus, so it is null until a
        /// load has found a ListBox.
        /// </summary>
        ListBox listbox;
        private void control_GotFocus(object sender, RoutedEventArgs e)
        {
            // The focused element's DataContext is looked up as an item of the stored list.
            var obj = e.OriginalSource as FrameworkElement;
            var scroll = this.AssociatedObject;

            double sendValue = 0;
            if (listbox != null)
            {
                sendValue = listbox.Items.IndexOf(obj.DataContext) * this.ElementHeight + (this.BorderHeight / 2);
                // Selecting the item keeps the list's selection in step with focus, so a later
                // load scrolls back to the same item.
                listbox.SelectedItem = obj.DataContext;
            }

            // With no list found, sendValue stays 0 and the viewer is sent to its start.
            if (this.Orientation == Orientation.Vertical)
            {
                // Comparing first skips the scroll call when the viewer already sits at the
                // offset.
                if (scroll.VerticalOffset != sendValue)
                    scroll.ScrollToVerticalOffset(sendValue);
            }
            else if (scroll.HorizontalOffset != sendValue)
                scroll.ScrollToHorizontalOffset(sendValue);

        }
    }
}
