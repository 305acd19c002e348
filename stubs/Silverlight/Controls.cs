// Stand-in for Silverlight 5's controls (System.Windows.Controls with the SDK's ChildWindow and the
// Toolkit's WrapPanel, .Controls.Primitives, .Documents, .Shapes). Values are kept; a child added
// to a panel or set as content gets its Parent. No layout, drawing or input.
using System.Collections;
using System.Collections.ObjectModel;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    public class UIElementCollection : Collection<UIElement>
    {
        private readonly FrameworkElement owner;
        public UIElementCollection(FrameworkElement owner) { this.owner = owner; }

        protected override void InsertItem(int index, UIElement item)
        {
            // An element that already has a parent is simply moved here, whereas Silverlight
            // throws InvalidOperationException. Removing an item never clears its Parent in this
            // stub.
            if (item is FrameworkElement) ((FrameworkElement)item).Parent = owner;
            base.InsertItem(index, item);
        }
    }

    public class Panel : FrameworkElement
    {
        public Panel() { Children = new UIElementCollection(this); }
        public UIElementCollection Children { get; private set; }
        public Brush Background { get; set; }
    }

    public class Grid : Panel { }
    public class WrapPanel : Panel { }

    public class Canvas : Panel
    {
        public static readonly DependencyProperty LeftProperty = DependencyProperty.RegisterAttached("Left", typeof(double), typeof(Canvas), null);
        public static readonly DependencyProperty TopProperty = DependencyProperty.RegisterAttached("Top", typeof(double), typeof(Canvas), null);
    }

    public class Control : FrameworkElement { }

    public class ContentControl : Control
    {
        private object content;
        public object Content
        {
            get { return content; }
            set
            {
                content = value;
                if (value is FrameworkElement) ((FrameworkElement)value).Parent = this;
            }
        }
    }

    public class UserControl : Control
    {
        private UIElement content;
        public UIElement Content
        {
            get { return content; }
            set
            {
                content = value;
                if (value is FrameworkElement) ((FrameworkElement)value).Parent = this;
            }
        }
    }

    /// <summary>The SDK's dialog window; nothing is drawn, so Show does nothing.</summary>
    public class ChildWindow : ContentControl
    {
        public object Title { get; set; }
        public bool? DialogResult { get; set; }
        public void Show() { }
    }

    public class ScrollViewer : ContentControl
    {
        public double VerticalOffset { get; private set; }
        public double HorizontalOffset { get; private set; }
        /// <summary>
        /// The offset is kept exactly as given, not clamped to the scrollable range as
        /// Silverlight's ScrollViewer does.
        /// </summary>
        public void ScrollToVerticalOffset(double offset) { VerticalOffset = offset; }
        public void ScrollToHorizontalOffset(double offset) { HorizontalOffset = offset; }
    }

    public class Image : FrameworkElement
    {
        /// <summary>
        /// ImageOpened is never raised in this stub, whereas Silverlight raises it once the image
        /// source has loaded.
        /// </summary>
        public event EventHandler<RoutedEventArgs> ImageOpened;
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public enum TextWrapping { NoWrap, Wrap }

    public class TextBlock : FrameworkElement
    {
        public string Text { get; set; }
        public InlineCollection Inlines { get; } = new InlineCollection();
    }

    public class TextBox : Control
    {
        public string Text { get; set; }
    }

    public class ItemCollection : Collection<object> { }

    public class ItemsControl : Control
    {
        private IEnumerable itemsSource;
        public ItemCollection Items { get; } = new ItemCollection();
        public IEnumerable ItemsSource
        {
            get { return itemsSource; }
            set
            {
                // A null ItemsSource throws NullReferenceException here, where Silverlight accepts
                // it and empties the list. Items is a one-time copy, so later changes to an
                // observable source do not show.
                itemsSource = value;
                Items.Clear();
                foreach (object item in value) Items.Add(item);
            }
        }
    }

    public class ComboBox : Selector { }
    public class ListBox : Selector { }
}

namespace System.Windows.Controls.Primitives
{
    public class Selector : ItemsControl
    {
        public static readonly DependencyProperty SelectedItemProperty = DependencyProperty.Register("SelectedItem", typeof(object), typeof(Selector), null);
        public object SelectedItem
        {
            get { return GetValue(SelectedItemProperty); }
            set { SetValue(SelectedItemProperty, value); }
        }
    }

    public class Thumb : Control { }

    public class DragStartedEventArgs : RoutedEventArgs
    {
        public double HorizontalOffset { get; set; }
        public double VerticalOffset { get; set; }
    }

    public class DragCompletedEventArgs : RoutedEventArgs { }

    public class Popup : FrameworkElement
    {
        public UIElement Child { get; set; }
        public bool IsOpen { get; set; }
        public double VerticalOffset { get; set; }
        public double HorizontalOffset { get; set; }
    }
}

namespace System.Windows.Documents
{
    public class Inline : DependencyObject { }
    public class Run : Inline { public string Text { get; set; } }
    public class LineBreak : Inline { }
    public class InlineCollection : Collection<Inline> { }
}

namespace System.Windows.Shapes
{
    public class Path : FrameworkElement { }
}
