/*
 * Provides a transparent, rotatable canvas that takes its position from Canvas.Left and Canvas.Top
 * and its size from Width and Height, and reports that rectangle as ClipRect. Each layout pass and
 * each set of X or Y raises PropertyChanged for ClipRect so that bound listeners re-read it.
 * Changed is raised only when CropHasChanged is called.
 */
using System;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media;
using System.ComponentModel;

namespace dorteTro.Controls
{
    public class AdornerRect : Canvas, INotifyPropertyChanged
    {
        public event RoutedEventHandler Changed;

        RotateTransform _rotate;

        public bool MaintainAspectRation;

        public bool OverSize;
        public bool Turned;

        public AdornerRect()
        {
            // Centring the origin makes the rotation turn the box about its middle rather than
            // about its top-left corner.
            RenderTransformOrigin = new Point(0.5, 0.5);
            _rotate = new RotateTransform();
            RenderTransform = _rotate;
            MaintainAspectRation = false;
            // A transparent brush, unlike no brush, lets empty areas of the canvas still take
            // mouse input.
            Background = new SolidColorBrush(Colors.Transparent);
            LayoutUpdated += AdornerRect_LayoutUpdated;
        }

        void AdornerRect_LayoutUpdated(object sender, EventArgs e)
        {
            UpdateOpacityMask();
        }

        public void CropHasChanged()
        {
            // Handlers receive null event args and must not read them.
            if (Changed != null) Changed(this, null);
        }
        public void UpdateOpacityMask()
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs("ClipRect"));
            }
        }
        public Rect ClipRect
        {
            get
            {
                // Angle is not applied, so a turned box still reports its unrotated bounds, e.g.
                // Left 10, Top 20, Width 100, Height 50 gives (10, 20, 100, 50).
                return new Rect(X, Y, Width, Height);
            }
        }
        public double X
        {
            get { return (double)GetValue(Canvas.LeftProperty); }
            set
            {
                SetValue(Canvas.LeftProperty, value);
                UpdateOpacityMask();
            }
        }
        public double Y
        {
            get { return (double)GetValue(Canvas.TopProperty); }
            set
            {
                SetValue(Canvas.TopProperty, value);
                UpdateOpacityMask();
            }
        }

        public double AspectMinimum = -1;
        public double AspectMaximum = -1;

        /// <summary>
        /// Kept in the rotate transform, so setting it turns the box.
        /// </summary>
        public double Angle { get { return _rotate.Angle; } set { _rotate.Angle = value; } }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
