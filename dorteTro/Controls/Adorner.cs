/*
 * Draws a frame over an AdornerRect model and lets the user move, resize and rotate it with
 * thumbs. The frame's place and turn live in the trTranslate and trRotate transforms and in _x, _y
 * and _angle. SetAdornedObject and the model's Changed event copy these values from the model, and
 * drags write them back to it. A drag start records the active thumb and operation, and
 * thumb_MouseMove turns each mouse step into a move, rotation or resize. Drag completion or
 * mouse-up ends the drag and calls CropHasChanged, while cursor paths shown on thumb entry follow
 * the pointer and the frame's rotation.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Collections.Generic;
namespace dorteTro.Controls
{
    public partial class Adorner : UserControl
    {
        public Adorner()
        {
            InitializeComponent();
            // WidthChange and HeightChange (−1, 0 or 1) scale the mouse step on each axis, so −1
            // makes a rightward or downward step shrink that size. HSignInverse and VSign choose
            // which edges move when the size changes, and CursorAngle is the cursor's turn before
            // the frame's rotation is added.
            _dragData.Add(resize00, new DragData() { CursorAngle = 45.0, DragType = DragType.Size, WidthChange = -1.0, HeightChange = -1.0, HSignInverse = -1.0, VSign = 1.0 });
            _dragData.Add(resize10, new DragData() { CursorAngle = 135.0, DragType = DragType.Size, WidthChange = 1.0, HeightChange = -1.0, HSignInverse = 1.0, VSign = 1.0 });
            _dragData.Add(resize01, new DragData() { CursorAngle = 135.0, DragType = DragType.Size, WidthChange = -1.0, HeightChange = 1.0, HSignInverse = -1.0, VSign = -1.0 });
            _dragData.Add(resize11, new DragData() { CursorAngle = 45.0, DragType = DragType.Size, WidthChange = 1.0, HeightChange = 1.0, HSignInverse = 1.0, VSign = -1.0 });
            _dragData.Add(resizeTop, new DragData() { CursorAngle = 90.0, DragType = DragType.Size, WidthChange = 0.0, HeightChange = -1.0, HSignInverse = -1.0, VSign = 1.0 });
            _dragData.Add(resizeBottom, new DragData() { CursorAngle = 90.0, DragType = DragType.Size, WidthChange = 0.0, HeightChange = 1.0, HSignInverse = 1.0, VSign = -1.0 });
            _dragData.Add(resizeLeft, new DragData() { CursorAngle = 0.0, DragType = DragType.Size, WidthChange = -1.0, HeightChange = 0.0, HSignInverse = -1.0, VSign = 1.0 });
            _dragData.Add(resizeRight, new DragData() { CursorAngle = 0.0, DragType = DragType.Size, WidthChange = 1.0, HeightChange = 0.0, HSignInverse = 1.0, VSign = -1.0 });
            // Each rotate thumb sits outside a corner; RotateIsLeft/RotateIsTop name that corner.
            _dragData.Add(rotate00, new DragData() { CursorAngle = -45.0, DragType = DragType.Rotate });
            _dragData.Add(rotate10, new DragData() { CursorAngle = 45.0, DragType = DragType.Rotate, RotateIsLeft = false });
            _dragData.Add(rotate01, new DragData() { CursorAngle = -135.0, DragType = DragType.Rotate, RotateIsTop = false });
            _dragData.Add(rotate11, new DragData() { CursorAngle = 135.0, DragType = DragType.Rotate, RotateIsLeft = false, RotateIsTop = false });
            _dragData.Add(thumbMove, new DragData() { CursorAngle = 0.0, DragType = DragType.Move });
        }

        /// <summary>
        /// Lookups use the sender thumb, so a thumb not added in the constructor throws
        /// KeyNotFoundException.
        /// </summary>
        private Dictionary<Thumb, DragData> _dragData = new Dictionary<Thumb, DragData>();

        private CursorData _currentCursorData = new CursorData();

        private Rect _borderClipRect = new Rect(2, 2, 0, 0);

        const double PI = Math.PI;

        /// <summary>
        /// Position and rotation in degrees, kept equal to trTranslate and trRotate and mirrored
        /// into the adorned object.
        /// </summary>
        double _x, _y, _angle;
        AdornerRect _adornedObject;

        /// <summary>
        /// Read again from the parent Canvas on every mouse move and used to keep the frame inside
        /// it.
        /// </summary>
        public double ContainerWidth { get; set; }
        public double ContainerHeight { get; set; }

        /// <summary>
        /// Copies position, size and angle from the model, then subscribes to its Changed event so
        /// later model edits update the frame.
        /// </summary>
        public void SetAdornedObject(AdornerRect notify)
        {
            _adornedObject = notify;
            _x = _adornedObject.X;
            _y = _adornedObject.Y;
            _angle = _adornedObject.Angle;
            this.Width = _adornedObject.Width;
            this.Height = _adornedObject.Height;
            trTranslate.X = _x;
            trTranslate.Y = _y;
            trRotate.Angle = _angle;
            _adornedObject.Changed += new RoutedEventHandler(_adornedObject_Changed);
        }

        private void _adornedObject_Changed(object sender, RoutedEventArgs e)
        {
            this.Width = _adornedObject.Width;
            this.Height = _adornedObject.Height;
            trTranslate.X = _adornedObject.X;
            trTranslate.Y = _adornedObject.Y;
            trRotate.Angle = _adornedObject.Angle;
            _x = _adornedObject.X;
            _y = _adornedObject.Y;
            _angle = _adornedObject.Angle;
        }

        enum DragType
        {
            None,
            Size,
            Rotate,
            Move
        }

        /// <summary>
        /// Set at drag start and cleared at drag end; while it is None, thumb_MouseMove only tracks
        /// the pointer.
        /// </summary>
        DragType _currentDragOperation = DragType.None;

        Point _mousePosRelativeToThis;

        private void rotate_DragStarted(object sender, DragStartedEventArgs e)
        {
            _currentDragOperation = DragType.Rotate;
            _draggedThumb = (Thumb)sender;
            // Takes the drag start offset less the frame's translation and turns it back through
            // the rotation into unrotated frame coordinates.
            Point p = trRotate.Inverse.Transform(new Point(e.HorizontalOffset - _x, e.VerticalOffset - _y));
            _mousePosRelativeToThis.X = p.X;
            _mousePosRelativeToThis.Y = p.Y;
            DragData data = _dragData[_draggedThumb];
            // Fixed for the whole drag from the size at its start; the rotate branch of
            // thumb_MouseMove adds it to the pointer's angle.
            data.RotateAdornerAngleRad = GetRotateAdornerAngle(data, this.Width / 2, this.Height / 2);
        }

        private void thumb_MouseEnter(object sender, MouseEventArgs e)
        {
            Thumb thumb = (Thumb)sender;
            DragData data = _dragData[thumb];
            this.ShowCursor(data.DragType, e.GetPosition(this), data.CursorAngle);
        }

        private void thumb_MouseLeave(object sender, MouseEventArgs e)
        {
            // During a drag the pointer may leave the thumb, and the cursor stays until the drag
            // ends.
            if (_draggedThumb == null)
                this.HideAllCursors();
        }

        class DragData
        {
            public double CursorAngle;
            public DragType DragType;
            public bool RotateIsLeft = true;
            public bool RotateIsTop = true;
            public double RotateAdornerAngleRad;
            public double WidthChange;
            public double HeightChange;
            public double HSignInverse = 1.0;
            public double VSign;
        }

        /// <summary>
        /// Returns atan2(±centerX, ±centerY) − π, with a sign flipped for each false flag. Example:
        /// a 100 × 60 frame with both flags true gives atan2(50, 30) ≈ 1.030, less π ≈ −2.111 rad.
        /// </summary>
        double GetRotateAdornerAngle(DragData data, double centerX, double centerY)
        {
            double deltaX;
            if (data.RotateIsLeft)
                deltaX = centerX;
            else
                deltaX = -centerX;
            double deltaY;
            if (data.RotateIsTop)
                deltaY = centerY;
            else
                deltaY = -centerY;
            return (Math.Atan2(deltaX, deltaY) - PI);
        }

        double RadFromDeg(double angle)
        {
            return (angle * PI / 180.0);
        }

        double DegFromRad(double angle)
        {
            return (angle * 180.0 / PI);
        }

        Point _lastMousePos;
        /// <summary>
        /// False only until the first move after construction or StartMoveDrag; that move records
        /// the pointer without acting.
        /// </summary>
        bool _lastMousePosInitialized = false;

        private void thumb_MouseMove(object sender, MouseEventArgs e)
        {
            // While the model reports OverSize nothing changes, and _lastMousePos is not updated
            // either.
            if (_adornedObject.OverSize)
                return;
            // Requires the model to sit in a ContentControl whose parent is a Canvas; the Canvas's
            // Height and Width become the bounds.
            ContainerHeight = (((_adornedObject.Parent as ContentControl).Parent as Canvas).Height);
            ContainerWidth = ((((_adornedObject.Parent as ContentControl).Parent as Canvas).Width));
            _mousePosRelativeToThis = e.GetPosition(this);
            if (_lastMousePosInitialized == false)
            {
                _lastMousePos.X = _mousePosRelativeToThis.X;
                _lastMousePos.Y = _mousePosRelativeToThis.Y;
                _lastMousePosInitialized = true;
            }
            else
            {
                Point delta = new Point();
                delta.X = _mousePosRelativeToThis.X - _lastMousePos.X;
                delta.Y = _mousePosRelativeToThis.Y - _lastMousePos.Y;
                this.UpdateCursorPos(_mousePosRelativeToThis);
                // With no active operation the switch does nothing, but _lastMousePos is still
                // updated below, so a drag's first step counts from the last move.
                switch (_currentDragOperation)
                {
                    case DragType.Move:
                        _x = _x + delta.X;
                        _y = _y + delta.Y;
                        // Max comes before Min, so Min wins and a frame larger than the container
                        // ends at a negative position. Example: container 400 wide, frame 100, _x
                        // 290 plus a step of 20 gives 310, clamped to 300.
                        _x = Math.Max(_x, 0);
                        _y = Math.Max(_y, 0);
                        _x = Math.Min(_x, this.ContainerWidth - _adornedObject.Width);
                        _y = Math.Min(_y, this.ContainerHeight - _adornedObject.Height);
                        trTranslate.X = _x;
                        trTranslate.Y = _y;
                        if (_adornedObject != null)
                        {
                            _adornedObject.X = _x;
                            _adornedObject.Y = _y;
                        }
                        break;
                    case DragType.Rotate:
                        double halfWidth = this.Width / 2;
                        double halfHeight = this.Height / 2;
                        Point center = new Point(_x + halfWidth,
                                                 _y + halfHeight);
                        DragData data = _dragData[_draggedThumb];
                        // Angle of the pointer about the frame centre, with the vertical offset
                        // taken downward, plus the corner offset from rotate_DragStarted,
                        // converted to degrees.
                        _angle = DegFromRad((Math.Atan2(center.X - _mousePosRelativeToThis.X,
                                                        -center.Y + _mousePosRelativeToThis.Y) + data.RotateAdornerAngleRad));
                        trRotate.Angle = _angle;
                        if (_adornedObject != null)
                            _adornedObject.Angle = _angle;
                        this.UpdateCursorAngle();
                        break;
                    case DragType.Size:
                        // Turns the screen step back into the frame's own axes, so a step along a
                        // rotated edge resizes along that edge.
                        Point delta2 = trRotate.Inverse.Transform(delta);
                        data = _dragData[_draggedThumb];
                        double hChange = delta2.X;
                        double vChange = delta2.Y;
                        hChange = hChange * data.WidthChange;
                        vChange = vChange * data.HeightChange;
                        // & binds tighter than | and | tighter than &&. If either size would fall
                        // below 20 and either change shrinks, both changes are dropped. Example:
                        // width 25 with hChange −8 gives 17, so nothing changes.
                        if (this.Width + hChange < 20.0 | (this.Height + vChange < 20.0) && hChange < 0.0 | vChange < 0.0)
                        {
                            hChange = 0.0;
                            vChange = 0.0;
                        }

                        if (hChange == 0.0 & vChange == 0.0)
                            return;
                        if (_adornedObject.MaintainAspectRation == true)
                        {
                            // Keeps the model's width-to-height ratio. Example: for a 200 × 100
                            // model, hChange 10 with vChange 0 gives vChange 5.
                            if (vChange == 0)
                            {
                                vChange = (hChange / _adornedObject.Width) * _adornedObject.Height;
                            }
                            else
                            {
                                hChange = (vChange / _adornedObject.Height) * _adornedObject.Width;
                            }
                        }
                        if (_adornedObject.MaintainAspectRation == false)
                        {
                            // Reads as (Turned and hChange ≠ 0) or (not Turned and vChange ≠ 0),
                            // and the other change is then derived from the mean of the aspect
                            // limits. Example: limits 1.2 and 1.8 give 1.5, so an unturned vChange
                            // of 10 gives hChange 15.
                            if (_adornedObject.Turned & hChange != 0 |
                                !_adornedObject.Turned & vChange != 0)
                            {
                                var turning = ((_adornedObject.AspectMinimum +
                                                    _adornedObject.AspectMaximum) / 2.0);
                                if (_adornedObject.Turned == true)
                                    vChange = hChange / turning;
                                else
                                    hChange = vChange * turning;
                            }

                            // Clamps the ratio to the model's limits, adjusting width when Turned
                            // and height otherwise. Example unturned: width 150, height 100 and
                            // hChange 60 give 2.1 > 1.8, so vChange becomes 210 / 1.8 − 100 ≈
                            // 16.7.
                            if (_adornedObject.Turned == true)
                            {
                                var aspectRatio =
                                    Width / (vChange + Height);
                                if (aspectRatio < _adornedObject.AspectMinimum)
                                    hChange = (Height + vChange) * _adornedObject.AspectMinimum - Width;

                                if (aspectRatio > _adornedObject.AspectMaximum)
                                    hChange = (Height + vChange) * _adornedObject.AspectMaximum - Width;
                            }
                            else
                            {
                                var aspectRatio = (hChange + Width)/Height;
                                if (aspectRatio < _adornedObject.AspectMinimum)
                                    vChange = (hChange + Width) / _adornedObject.AspectMinimum - Height;

                                if (aspectRatio > _adornedObject.AspectMaximum)
                                    vChange = (hChange + Width) / _adornedObject.AspectMaximum - Height;
                            }
                        }
                        
                        // Trims growth so the far edge stays inside the container, then rescales
                        // the other change by the model's ratio. Example: container 400, _x 250,
                        // width 120 and hChange 50 reach 420, so hChange becomes 30; a 120 × 80
                        // model then gives vChange 20.
                        if (_x + this.Width + hChange > ContainerWidth)
                        {
                            hChange = ContainerWidth - this.Width - _x;
                            vChange = (hChange / _adornedObject.Width) * _adornedObject.Height;
                        }
                        if (_y + this.Height + vChange > ContainerHeight)
                        {
                            vChange = ContainerHeight - this.Height - _y;
                            hChange = (vChange / _adornedObject.Height) * _adornedObject.Width;
                        }
                        // Finds how far the top-left corner must shift so the edges opposite the
                        // thumb stay put. At angle 0 with HSignInverse −1 and VSign 1, hChange 10
                        // and vChange 6 give the point (−5, 3), so x = −10 and y = −6. The right
                        // and bottom edges keep their places, while HSignInverse 1 or VSign −1
                        // give a shift of 0.
                        double deltaWidth = hChange / 2;
                        double deltaHeight = vChange / 2;
                        Point topLeftToCenterDelta = new Point(data.HSignInverse * deltaWidth,
                                                               data.VSign * deltaHeight);
                        Point newCenterLocation = trRotate.Inverse.Transform(topLeftToCenterDelta);
                        double x = newCenterLocation.X - deltaWidth;
                        double y = -1.0 * (newCenterLocation.Y + deltaHeight);
                        if (_x < 0)
                            _x = 0;
                        if (_y < 0)
                            _y = 0;
                        if (Math.Round(_x + x, 0) < 0.0)
                        {
                            //Do not increase height and width if going to the left
                            if (hChange > 0)
                            {
                                hChange = 0.0; vChange = 0.0;
                            }
                            x = 0.0; y = 0.0; _x = 0; 
                        }
                        if (Math.Round(_y + y) < 0)
                        {
                            //Do not increase height and width if going to the top
                            if (hChange > 0)
                            {
                                hChange = 0.0; vChange = 0.0;
                            }
                            y = 0.0;
                            x = 0.0;
                            _y = 0;
                        }
                        // Pulls the position back so the new far edge lands on the container edge;
                        // the x and y shifts are added after this.
                        if (_x + this.Width + hChange > ContainerWidth)
                        {
                            _x = ContainerWidth - this.Width - hChange;
                        }
                        if (_y + this.Height + vChange > ContainerHeight)
                        {
                            _y = ContainerHeight - this.Height - vChange;
                        }
                        this.Width += hChange;
                        this.Height += vChange;
                        _x += x;
                        _y += y;
                        if (_adornedObject != null)
                        {
                            _adornedObject.Width = this.Width;
                            _adornedObject.Height = this.Height;
                        }
                        trTranslate.X = _x;
                        trTranslate.Y = _y;
                        if (_adornedObject != null)
                        {
                            _adornedObject.X = _x;
                            _adornedObject.Y = _y;
                        }
                        break;
                }
                _lastMousePos.X = _mousePosRelativeToThis.X;
                _lastMousePos.Y = _mousePosRelativeToThis.Y;
            }
        }

        /// <summary>
        /// Starts a move from code: the next mouse move only records the pointer, and later moves
        /// translate the frame until mouse-up or drag completion. thumb_DragStarted ignores its
        /// event arguments, so null is passed.
        /// </summary>
        public void StartMoveDrag()
        {
            _lastMousePosInitialized = false;
            this.thumb_DragStarted(thumbMove, null);
        }

        private void thumb_DragStarted(object sender, DragStartedEventArgs e)
        {
            _currentDragOperation = _dragData[(Thumb)sender].DragType;
            _draggedThumb = (Thumb)sender;
        }

        private void thumb_DragCompleted(object sender, DragCompletedEventArgs e)
        {
            _currentDragOperation = DragType.None;
            _draggedThumb = null;
            this._adornedObject.CropHasChanged();
        }

        /// <summary>
        /// Same steps as thumb_DragCompleted, run on mouse-up over the move thumb.
        /// </summary>
        private void thumbMove_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            _currentDragOperation = DragType.None;
            _draggedThumb = null;
            this._adornedObject.CropHasChanged();
        }

        /// <summary>
        /// Transforms of the cursor path now shown, plus the thumb's base angle to which
        /// UpdateCursorAngle adds the frame's rotation.
        /// </summary>
        class CursorData
        {
            public TranslateTransform Translate;
            public RotateTransform Rotate;
            public double InitAngle;
        }

        Thumb _draggedThumb;

        void HideAllCursors()
        {
            this.pathSize.Visibility = Visibility.Collapsed;
            this.pathRotate.Visibility = Visibility.Collapsed;
            // Nulling Translate makes UpdateCursorPos do nothing until a cursor is shown again;
            // Rotate keeps its last transform.
            _currentCursorData.Translate = null;
        }

        void ShowCursor(DragType type, Point pos, double angle)
        {
            this.HideAllCursors();
            _currentCursorData.InitAngle = angle;
            // Only Size and Rotate have a cursor path, so Move or None throws ArgumentException.
            switch (type)
            {
                case DragType.Rotate:
                    this.pathRotate.Visibility = Visibility.Visible;
                    _currentCursorData.Rotate = this.pathRotateRotate;
                    _currentCursorData.Translate = this.pathRotateTranslate;
                    break;
                case DragType.Size:
                    this.pathSize.Visibility = Visibility.Visible;
                    _currentCursorData.Rotate = this.pathSizeRotate;
                    _currentCursorData.Translate = this.pathSizeTranslate;
                    break;
                default:
                    throw new ArgumentException("Unsupported mouse cursor: " + type);
            }
            this.UpdateCursorAngle();
            this.UpdateCursorPos(pos);
        }

        void UpdateCursorAngle()
        {
            // Example: a size thumb at 45 on a frame rotated 30 turns the cursor to 75 degrees.
            _currentCursorData.Rotate.Angle = _currentCursorData.InitAngle + _angle;
        }

        void UpdateCursorPos(Point pos)
        {
            this.UpdateCursorPos(pos.X, pos.Y);
        }

        void UpdateCursorPos(double x, double y)
        {
            if (_currentCursorData.Translate == null)
                return;
            _currentCursorData.Translate.X = x;
            _currentCursorData.Translate.Y = y;
        }

        /// <summary>
        /// The clip size follows the grid, while its origin stays at the (2, 2) set on the field.
        /// </summary>
        private void gridControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this._borderClipRect.Width = e.NewSize.Width;
            this._borderClipRect.Height = e.NewSize.Height;
            this.borderClip.Rect = this._borderClipRect;
        }
    }
}
