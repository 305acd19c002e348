// Stand-in for Blend's System.Windows.Interactivity (behaviours) and the Silverlight Toolkit's drag
// and drop (Microsoft.Windows). A behaviour added to an element's collection is attached to it;
// without a pointer no drag ever starts.
using System;
using System.Collections.ObjectModel;
using System.Windows;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : DependencyObject
    {
        protected DependencyObject AssociatedObject { get; private set; }

        /// <summary>
        /// Attaching again, even to another object, just replaces AssociatedObject, whereas Blend's
        /// Behavior throws InvalidOperationException when it is already attached elsewhere.
        /// </summary>
        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject;
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached() { }
        protected virtual void OnDetaching() { }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        /// <summary>
        /// A wrong element type fails only here, with InvalidCastException, not at Attach as in
        /// Blend, which checks the type there.
        /// </summary>
        protected new T AssociatedObject { get { return (T)base.AssociatedObject; } }
    }

    public class BehaviorCollection : Collection<Behavior>
    {
        private readonly DependencyObject owner;
        internal BehaviorCollection(DependencyObject owner) { this.owner = owner; }

        /// <summary>
        /// Only Clear detaches behaviours. Remove leaves a behaviour attached, unlike Blend's
        /// collection, which detaches removed items.
        /// </summary>
        protected override void InsertItem(int index, Behavior item)
        {
            base.InsertItem(index, item);
            item.Attach(owner);
        }

        protected override void ClearItems()
        {
            foreach (Behavior b in this) b.Detach();
            base.ClearItems();
        }
    }

    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached("ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), null);

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            BehaviorCollection behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }
}

namespace Microsoft.Windows
{
    [Flags]
    public enum DragDropEffects { None = 0, Copy = 1, Move = 2, Link = 4, Scroll = -2147483648, All = -2147483645 }

    [Flags]
    public enum DragDropKeyStates { None = 0, LeftMouseButton = 1 }

    public delegate void DragEventHandler(object sender, DragEventArgs e);
    public delegate void GiveFeedbackEventHandler(object sender, GiveFeedbackEventArgs e);
    public delegate void QueryContinueDragEventHandler(object sender, QueryContinueDragEventArgs e);

    public class DragEventArgs : RoutedEventArgs
    {
        public object Data { get; set; }
        public DragDropEffects Effects { get; set; }
        public bool Handled { get; set; }
    }

    public class GiveFeedbackEventArgs : RoutedEventArgs { }
    public class QueryContinueDragEventArgs : RoutedEventArgs { }
    public class DragDropCompletedEventArgs : EventArgs { }

    public static class DragDrop
    {
        public static readonly RoutedEvent GiveFeedbackEvent = new RoutedEvent("GiveFeedback");
        public static readonly RoutedEvent QueryContinueDragEvent = new RoutedEvent("QueryContinueDrag");
        public static readonly RoutedEvent DragEnterEvent = new RoutedEvent("DragEnter");
        public static readonly RoutedEvent DragOverEvent = new RoutedEvent("DragOver");
        public static readonly RoutedEvent DragLeaveEvent = new RoutedEvent("DragLeave");
        public static readonly RoutedEvent DropEvent = new RoutedEvent("Drop");

        /// <summary>
        /// DragDropCompleted is never raised and IsDragInProgress stays false, since no drag ever
        /// starts in this stub.
        /// </summary>
        public static event EventHandler<DragDropCompletedEventArgs> DragDropCompleted;

        public static bool IsDragInProgress { get; private set; }

        /// <summary>Without a pointer the drag ends at once with no effect.</summary>
        public static DragDropEffects DoDragDrop(DependencyObject dragSource, object data, DragDropEffects allowedEffects, DragDropKeyStates initialKeyState)
        {
            return DragDropEffects.None;
        }
    }
}
