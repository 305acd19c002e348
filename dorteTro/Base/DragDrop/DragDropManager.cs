using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using Microsoft.Windows;

namespace dorteTro.Base.DragDrop
{
    /// <summary>
    /// This class is where the drag and drop operation and the drop operation are handled
    /// the entry point to the drag and drop framework are here
    /// whenever anyone sets the DragSourceAdvisor property to a valid IDragSourceAdvisor 
    /// instance on any UIElement, the element automatically becomes draggable
    /// will work for Silverlight Elements drag and drop
    /// </summary>
    public class DragDropManager
    {
        /// <summary>
        /// All drag state is static, so only one drag can be tracked at a time across every
        /// registered element.
        /// </summary>
        private static FrameworkElement startDragFromElement = null;

        /// <summary>
        /// Position of the left-button press relative to the top container; the 4-pixel drag
        /// threshold in DragSource_MouseMove is measured from this point.
        /// </summary>
        private static Point startPoint;
        /// <summary>
        /// Set on left-button press and cleared once a drag starts, on button release and on drag
        /// completion, so mouse moves start a drag only between press and release.
        /// </summary>
        private static bool isMouseDown;
        /// <summary>
        /// True from StartDrag until the drop completes or the preview window is destroyed; while
        /// set, StartDrag does nothing.
        /// </summary>
        private static bool isDragging;

        public static readonly DependencyProperty DragSourceAdvisorProperty =
            DependencyProperty.RegisterAttached(
                "DragSourceAdvisor", typeof(IDragSourceInterface), typeof(DragDropManager),
                new PropertyMetadata(OnDragSourceAdvisorChanged));

        public static readonly DependencyProperty DropTargetAdvisorProperty =
             DependencyProperty.RegisterAttached(
                "DropTargetAdvisor", typeof(IDropTargetInterface), typeof(DragDropManager),
                new PropertyMetadata(OnDropTargetAdvisorChanged));

        /// <summary>
        /// Advisor of the element most recently pressed; StartDrag, the preview image and the Move
        /// removal all go through it.
        /// </summary>
        private static IDragSourceInterface dragAdvisor;

        private static Popup dragdropWindow = null;
        private static FrameworkElement draggedElement = null;

        public static void SetDragSourceAdvisor(DependencyObject depObj, IDragSourceInterface iSet)
        {
            depObj.SetValue(DragSourceAdvisorProperty, iSet);
        }
        public static void SetDropTargetAdvisor(DependencyObject depObj, IDropTargetInterface iSet)
        {
            depObj.SetValue(DropTargetAdvisorProperty, iSet);
        }

        public static IDragSourceInterface GetDragSourceInterface(DependencyObject depObj)
        {
            return depObj.GetValue(DragSourceAdvisorProperty) as IDragSourceInterface;
        }

        public static IDropTargetInterface GetDropTargetInterface(DependencyObject depObj)
        {
            return depObj.GetValue(DropTargetAdvisorProperty) as IDropTargetInterface;
        }        

        private static void OnDragSourceAdvisorChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            //we support only UIElements
            UIElement uiElement = depObj as UIElement;

            // Handlers are attached only on the null-to-value transition, so swapping one advisor
            // for another keeps the handlers already attached.
            if (args.NewValue != null && args.OldValue == null)
            {
                // The final true lets this handler run even when a child control has already
                // marked the button event handled.
                uiElement.AddHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(DragSource_MouseLeftButtonDown), true);
                uiElement.AddHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(DragSource_MouseLeftButtonUp), true);
                uiElement.MouseMove += new MouseEventHandler(DragSource_MouseMove);
                uiElement.AddHandler(Microsoft.Windows.DragDrop.GiveFeedbackEvent, new GiveFeedbackEventHandler(DragSource_GiveFeedback), false);
                uiElement.AddHandler(Microsoft.Windows.DragDrop.QueryContinueDragEvent, new QueryContinueDragEventHandler(DragSource_QueryContinueDrag), false);
                // This is a static event, so every element that gets an advisor adds another
                // subscription, and each drop completion calls the handler once per subscription.
                Microsoft.Windows.DragDrop.DragDropCompleted += new EventHandler<DragDropCompletedEventArgs>(DragDrop_DragDropCompleted);
            }
            //when setting the property - remove any old event handlers
            else if (args.NewValue == null && args.OldValue != null)
            {
                // Removal finds the matching handler because delegates to the same static method
                // compare equal.
                uiElement.RemoveHandler(UIElement.MouseLeftButtonDownEvent, new MouseButtonEventHandler(DragSource_MouseLeftButtonDown));
                uiElement.RemoveHandler(UIElement.MouseLeftButtonUpEvent, new MouseButtonEventHandler(DragSource_MouseLeftButtonUp));
                uiElement.MouseMove -= new MouseEventHandler(DragSource_MouseMove);
                uiElement.RemoveHandler(Microsoft.Windows.DragDrop.GiveFeedbackEvent, new GiveFeedbackEventHandler(DragSource_GiveFeedback));
                uiElement.RemoveHandler(Microsoft.Windows.DragDrop.QueryContinueDragEvent, new QueryContinueDragEventHandler(DragSource_QueryContinueDrag));
                Microsoft.Windows.DragDrop.DragDropCompleted -= new EventHandler<DragDropCompletedEventArgs>(DragDrop_DragDropCompleted);
            }
        }

        /// <summary>
        /// The cast result is not null-checked, so attaching a drop advisor to anything other than
        /// a UIElement throws when the handlers are added.
        /// </summary>
        private static void OnDropTargetAdvisorChanged(DependencyObject depObj, DependencyPropertyChangedEventArgs args)
        {
            //we support only UIElements as drop targets
            UIElement uiElement = depObj as UIElement;

            //when setting the property - add event handlers needed to support drop
            if (args.NewValue != null && args.OldValue == null)
            {
                uiElement.AddHandler(Microsoft.Windows.DragDrop.DragEnterEvent, new Microsoft.Windows.DragEventHandler(DropTarget_DragEnter), false);
                uiElement.AddHandler(Microsoft.Windows.DragDrop.DragOverEvent, new Microsoft.Windows.DragEventHandler(DropTarget_DragOver), false);
                uiElement.AddHandler(Microsoft.Windows.DragDrop.DragLeaveEvent, new Microsoft.Windows.DragEventHandler(DropTarget_DragLeave), false);
                uiElement.AddHandler(Microsoft.Windows.DragDrop.DropEvent, new Microsoft.Windows.DragEventHandler(DropTarget_Drop), false);

                //set the allow drop property to true, is false by default
                uiElement.AllowDrop = true;
            }
            //when setting the property - remove any old event handlers
            else if (args.NewValue == null && args.OldValue != null)
            {
                //remove event handlers
                uiElement.RemoveHandler(Microsoft.Windows.DragDrop.DragEnterEvent, new Microsoft.Windows.DragEventHandler(DropTarget_DragEnter));
                uiElement.RemoveHandler(Microsoft.Windows.DragDrop.DragOverEvent, new Microsoft.Windows.DragEventHandler(DropTarget_DragOver));
                uiElement.RemoveHandler(Microsoft.Windows.DragDrop.DragLeaveEvent, new Microsoft.Windows.DragEventHandler(DropTarget_DragLeave));
                uiElement.RemoveHandler(Microsoft.Windows.DragDrop.DropEvent, new Microsoft.Windows.DragEventHandler(DropTarget_Drop));
                uiElement.AllowDrop = false;
            }
        }

        /// <summary>
        /// This method records where the mouse went down and which drag source advisor
        /// is responsible for the element
        /// </summary>
        private static void PreStartDrag(object sender, MouseButtonEventArgs e)
        {
            // Measured against the top container, the same reference DragSource_MouseMove uses, so
            // the two points can be compared directly.
            startPoint = e.GetPosition(Helper.Instance.GetTopContainer());
            isMouseDown = true;

            // Looked up on the sender, which is the element carrying the attached property, even
            // when the press began on one of its children.
            dragAdvisor = GetDragSourceInterface(sender as DependencyObject);
            //cache the Element to Drag from
            //this way, even when user starts the drag from a child element
            //we can always get back the main element            

            startDragFromElement = dragAdvisor.GetElementToDragFrom();
        }

        /// <summary>
        /// This method initiates the drag operation
        /// </summary>
        public static void StartDrag(MouseEventArgs e, FrameworkElement draggedElement)
        {
            //bail out if control is null or drag/drop is in progress
            if (dragAdvisor == null || isDragging || Microsoft.Windows.DragDrop.IsDragInProgress)
                return;

            //Silverlight can throw Argument Exception 'DoDragDrop' requires left button to be down, but we are trying to get around this later in MouseMove
            if (startPoint.X == 0 && startPoint.Y == 0)
            {
                // A start point of exactly (0,0) is treated as "no press recorded", so a press at
                // the container's top-left corner never starts a drag.
                return;
            }

            if (dragAdvisor != null)
            {
                isDragging = true;

                DragDropManager.draggedElement = draggedElement;

                try
                {
                    // The preview window is created before DoDragDrop, and CreateDragDropWindow
                    // reads draggedElement, so the assignment above must come first.
                    CreateDragDropWindow(e, draggedElement);

                    Helper.Instance.GetTopContainer().Cursor = Cursors.Hand;
                    // These handlers move the preview and close it on release;
                    // DestroyDragDropWindow removes them again.
                    Helper.Instance.GetTopContainer().MouseMove += TopContainer_MouseMove;
                    Helper.Instance.GetTopContainer().MouseLeftButtonUp += new MouseButtonEventHandler(TopContainer_MouseLeftButtonUp);

                    Dictionary<string, object> resources = new Dictionary<string, object>();

                    Dictionary<string, object> dragData = dragAdvisor.GetDataToDrag(resources, e);
                    // When the advisor returns no data, the payload is the resources dictionary
                    // with the element's DataContext added under the key "DataContext".
                    if (dragData == null)
                    {
                        dragData = resources;
                        dragData.Add("DataContext", draggedElement.DataContext);
                    }

                    // If the advisor names no element to drag, the element that received the mouse
                    // move is used.
                    Microsoft.Windows.DragDrop.DoDragDrop((dragAdvisor.GetElementToDrag() ?? draggedElement),
                        dragData, dragAdvisor.GetDragDropEffects(), DragDropKeyStates.LeftMouseButton);
                    
                }
                catch (Exception)
                {
                    throw;
                }

            }
        }

        private static void DragSource_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            PreStartDrag(sender, e);
        }

        private static void DragSource_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DestroyDragDropWindow();
        }

        private static void DragSource_MouseMove(object sender, MouseEventArgs e)
        {
            if (isMouseDown && !isDragging)
            {
                //start the drag once the mouse has moved beyond the minimum drag distance


                FrameworkElement elementBeingDragged = sender as FrameworkElement;
                // Only FrameworkElements can be dragged, because StartDrag and the preview window
                // need ActualWidth, ActualHeight and DataContext.
                if (elementBeingDragged == null)
                    throw new InvalidCastException("Unable to cast sender to FrameworkElement.");

                Point position = e.GetPosition(Helper.Instance.GetTopContainer());


                // A drag starts once the pointer moves more than 4 pixels on either axis, e.g.
                // from (100,50) to (105,50).
                if (Math.Abs(position.X - startPoint.X) > 4 || Math.Abs(position.Y - startPoint.Y) > 4)
                {
                    StartDrag(e, elementBeingDragged);
                    // Clearing this after StartDrag stops further moves from restarting the drag;
                    // StartDrag itself also refuses while isDragging is set.
                    isMouseDown = false; //player does not need to hold down mouse button while dragging
                }
            }
        }

        /// <summary>
        /// This method is called during drag interaction
        /// </summary>
        private static void DragSource_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
        }

        private static void DragSource_QueryContinueDrag(object sender, QueryContinueDragEventArgs e)
        {
        }

        /// <summary>
        /// This method is called at the completion of the drop operation, and cleans up the drag drop
        /// adorner and resets the variables used for tracking the drag drop operation
        /// </summary>
        private static void DragDrop_DragDropCompleted(object sender, DragDropCompletedEventArgs e)
        {
            // Both flags are reset here as well as in DestroyDragDropWindow, so the next press can
            // start a fresh drag.
            isDragging = false;
            isMouseDown = false;

            DestroyDragDropWindow();
        }

        private static void DropTarget_DragEnter(object sender, Microsoft.Windows.DragEventArgs e)
        {
        }

        private static void DropTarget_DragLeave(object sender, Microsoft.Windows.DragEventArgs e)
        {
            //GET THE DROPTARGET INTERFACE AND CLEAR THE FEEDBACK
            IDropTargetInterface dropTargetAdvisor = GetDropTargetInterface(sender as DependencyObject);
            // Every element that has these handlers was given a drop advisor when they were
            // attached, so a non-null lookup is expected here.
            dropTargetAdvisor.ClearFeedBack();
        }

        /// <summary>
        /// This method gets the drop target interface and asks it to provide UI feedback
        /// while the dragged element is over it
        /// </summary>
        private static void DropTarget_DragOver(object sender, Microsoft.Windows.DragEventArgs e)
        {
            //GET THE DROP TARGET INTERFACE AND ASK FOR FEEDBACK ON THE DRAG OVER
            IDropTargetInterface dropTargetAdvisor = GetDropTargetInterface(sender as DependencyObject);
            // Feedback is requested only when the advisor reports that it can accept the data.
            if (dropTargetAdvisor.CanDrop(e.Data) == true)
            {
                dropTargetAdvisor.GiveFeedBackOnDragOver(sender as FrameworkElement, draggedElement,
                e.Data, e.Effects);
            }

        }

        /// <summary>
        /// This method gets the drop target interface and calls into it to do the actual drop
        /// operation
        /// </summary>
        private static void DropTarget_Drop(object sender, Microsoft.Windows.DragEventArgs e)
        {
            // Marked handled so that drop targets further up the tree do not also process this
            // drop.
            e.Handled = true;

            bool ok=GetDropTargetInterface(sender as DependencyObject).ElementDropped(sender as FrameworkElement, e);

            if (ok)
            {
                // The source removes the dragged element only for a successful drop whose effect
                // is Move; copies leave the source unchanged.
                if (e.Effects.Equals(Microsoft.Windows.DragDropEffects.Move))
                {
                    dragAdvisor.RemoveDraggedElement(draggedElement, sender, e);
                }
            }
        }


        #region popup window code
        private static void dragdropWindow_MouseMove(object sender, MouseEventArgs e)
        {
            Point p = e.GetPosition(sender as UIElement);
            if ((dragdropWindow != null) && dragdropWindow.IsOpen)
            {
                // This adds to the current offsets, so the preview jumps by the pointer's position
                // inside the image plus 10 on every move over it.
                dragdropWindow.VerticalOffset += p.Y + 10;
                dragdropWindow.HorizontalOffset += p.X + 10;
            }
        }

        static void TopContainer_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            DestroyDragDropWindow();
        }

        static void TopContainer_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                Point p = e.GetPosition(Helper.Instance.GetTopContainer());

                if ((dragdropWindow != null) && dragdropWindow.IsOpen)
                {
                    
                    // Keeps the preview 10 pixels right of and below the pointer, e.g. a pointer
                    // at (200,120) puts the preview at (210,130).
                    dragdropWindow.VerticalOffset = p.Y + 10;
                    dragdropWindow.HorizontalOffset = p.X + 10;
                }
            }
        }

        /// <summary>
        /// Called on button release and on drop completion; it may run twice, and every step here
        /// tolerates repeating.
        /// </summary>
        private static void DestroyDragDropWindow()
        {
            isMouseDown = false;
            isDragging = false;

            Helper.Instance.GetTopContainer().Cursor = Cursors.Arrow;
            Helper.Instance.GetTopContainer().MouseMove -= TopContainer_MouseMove;
            Helper.Instance.GetTopContainer().MouseLeftButtonUp -= TopContainer_MouseLeftButtonUp;

            if (dragdropWindow != null)
            {
                dragdropWindow.IsOpen = false;
                dragdropWindow = null;
            }

            if (draggedElement != null)
            {
                // The element reference is cleared here, so the Move removal in DropTarget_Drop
                // can receive null if the button-up arrives first.
                draggedElement.ReleaseMouseCapture();
                draggedElement = null;
            }
        }

        private static void CreateDragDropWindow(MouseEventArgs e, FrameworkElement elementBeingDragged)
        {
            // Only one preview can exist at a time; a second call does nothing while one is open.
            if (dragdropWindow == null)
            {
                if (draggedElement != null) //the null check is a hack. typically after control over to parent when start dragging popup is closed when mouse up.
                {
                    dragdropWindow = new Popup();

                    //DELIBERATELY SET THEW HEIGHT OR WIDTH OF POPUP SAME AS THAT OF DRAGGED ELEMENT
                    //WHICH FURTHER GET SET IN THE VISUAL BRUSH CREATED ELEMENT LIKE IMAGE
                    dragdropWindow.Height = draggedElement.ActualHeight;
                    dragdropWindow.Width = draggedElement.ActualWidth;
                    // Minimums of 100 make the popup at least 100x100 even when the dragged
                    // element is smaller.
                    dragdropWindow.MinHeight = 100;
                    dragdropWindow.MinWidth = 100;
                    
                    //DELIBARATELY SET ROOT ELEMENT ALLOWDROP PROPERTY TO FALSE BY DEFAULT
                    dragdropWindow.AllowDrop = false;
                    dragdropWindow.IsHitTestVisible = true;

                    Image image = dragAdvisor.GetVisualBrushToShow(e);
                    if (image == null)
                    {
                        Image defaultimage = new Image();
                        // With no image from the advisor, the preview is a snapshot of the element
                        // rendered with its own RenderTransform.
                        defaultimage.Source = new WriteableBitmap(draggedElement, draggedElement.RenderTransform);
                        defaultimage.Width = draggedElement.ActualWidth;
                        defaultimage.Height = draggedElement.ActualHeight;

                        dragdropWindow.Child = defaultimage;
                    }
                    else
                    {
                        dragdropWindow.Child = image;
                    }

                    // Removing before adding keeps a single subscription if this code runs again
                    // on the same child.
                    dragdropWindow.Child.MouseMove -= new MouseEventHandler(dragdropWindow_MouseMove);
                    dragdropWindow.Child.MouseMove += new MouseEventHandler(dragdropWindow_MouseMove);

                    dragdropWindow.IsOpen = true;
                    dragdropWindow.Visibility = Visibility.Visible;

                    // The popup opens at offset (10,10); it follows the pointer only after the
                    // first top-container mouse move.
                    dragdropWindow.VerticalOffset = 10;
                    dragdropWindow.HorizontalOffset = 10;
                }
            }
        }
        #endregion
    }
}
