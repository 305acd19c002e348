/*
 * Declares the two sides of a drag-and-drop exchange. A source supplies the element to drag from,
 * the preview image, the data dictionary and the allowed effects, and removes the dragged element.
 * A target decides whether it accepts data, handles the drop and shows or clears drag-over
 * feedback.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Windows;

namespace dorteTro.Base.DragDrop
{
    public interface IDragSourceInterface
    {
        FrameworkElement GetElementToDragFrom();
        Image GetVisualBrushToShow(MouseEventArgs e);
        Dictionary<string, object> GetDataToDrag(Dictionary<string, object> dataDraggedDictionary, MouseEventArgs e);
        FrameworkElement GetElementToDrag();
        DragDropEffects GetDragDropEffects();
        void RemoveDraggedElement(FrameworkElement feBeingDragged, object sender, DragEventArgs e);
    }

    public interface IDropTargetInterface
    {
        bool CanDrop(object draggedData);
        bool ElementDropped(FrameworkElement dropTarget, DragEventArgs e);
        void GiveFeedBackOnDragOver(FrameworkElement dropTarget, FrameworkElement draggedELement, object data, DragDropEffects effects);
        void ClearFeedBack();
    }
}
