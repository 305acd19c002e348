// Stand-in for Silverlight 5's System.Windows.Media, .Media.Animation and .Media.Imaging: values
// are kept, nothing is drawn or animated. Real work only where a result is computed through it:
// a rotation turns points, and BitmapSource.SetSource takes PNG and JPEG only and reads a PNG's
// pixel size from its header.
using System.Collections.Generic;
using System.IO;
using System.Windows.Controls;

namespace System.Windows.Media
{
    public enum Stretch { None, Fill, Uniform, UniformToFill }

    public struct Color
    {
        public byte A, R, G, B;
    }

    public static class Colors
    {
        /// <summary>
        /// All channels are zero here, whereas Silverlight's Transparent has zero alpha with white
        /// colour channels (#00FFFFFF).
        /// </summary>
        public static Color Transparent { get { return new Color(); } }
    }

    public class Brush : DependencyObject { }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color) { Color = color; }
        public Color Color { get; set; }
    }

    public class ImageSource : DependencyObject { }

    public class GeneralTransform : DependencyObject
    {
        public virtual GeneralTransform Inverse { get { return this; } }
        public virtual Point Transform(Point point) { return point; }
    }

    public class Transform : GeneralTransform { }

    public class RotateTransform : Transform
    {
        public double Angle { get; set; }
        public override GeneralTransform Inverse { get { return new RotateTransform { Angle = -Angle }; } }

        public override Point Transform(Point point)
        {
            double rad = Angle * Math.PI / 180.0;
            return new Point(point.X * Math.Cos(rad) - point.Y * Math.Sin(rad), point.X * Math.Sin(rad) + point.Y * Math.Cos(rad));
        }
    }

    /// <summary>
    /// Transform is not overridden, so X and Y are ignored and points come back unmoved, where
    /// Silverlight adds the offsets.
    /// </summary>
    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }
    }

    public class Geometry : DependencyObject { }

    public class RectangleGeometry : Geometry
    {
        public Rect Rect { get; set; }
    }

    /// <summary>
    /// Walks the element tree that the stand-in keeps: a panel's children and a control's content.
    /// </summary>
    public static class VisualTreeHelper
    {
        /// <summary>
        /// Children here are the logical ones, taking a control's Content directly, whereas in
        /// Silverlight a templated control's visual child is its template root.
        /// </summary>
        static List<DependencyObject> ChildrenOf(DependencyObject reference)
        {
            List<DependencyObject> children = new List<DependencyObject>();
            if (reference is Panel) children.AddRange(((Panel)reference).Children);
            object content = reference is ContentControl ? ((ContentControl)reference).Content : reference is UserControl ? ((UserControl)reference).Content : null;
            if (content is UIElement) children.Add((UIElement)content);
            return children;
        }

        public static int GetChildrenCount(DependencyObject reference) { return ChildrenOf(reference).Count; }
        public static DependencyObject GetChild(DependencyObject reference, int childIndex) { return ChildrenOf(reference)[childIndex]; }
        public static DependencyObject GetParent(DependencyObject reference)
        {
            return reference is FrameworkElement ? ((FrameworkElement)reference).Parent : null;
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        public int PixelWidth { get; private set; }
        public int PixelHeight { get; private set; }

        /// <summary>
        /// Takes PNG and JPEG only, as Silverlight does, and throws for other data (told by its
        /// first bytes). A PNG's pixel size comes from its header; a JPEG gives 0 by 0.
        /// </summary>
        public void SetSource(Stream streamSource)
        {
            byte[] header = new byte[24];
            int read = streamSource.Read(header, 0, header.Length);
            bool png = read >= 4 && header[0] == 0x89 && header[1] == 'P' && header[2] == 'N' && header[3] == 'G';
            if (!png && !(read >= 3 && header[0] == 0xFF && header[1] == 0xD8 && header[2] == 0xFF))
                throw new NotSupportedException("The data is neither a PNG nor a JPEG image.");
            if (png && read == 24)
            {
                PixelWidth = header[16] << 24 | header[17] << 16 | header[18] << 8 | header[19];
                PixelHeight = header[20] << 24 | header[21] << 16 | header[22] << 8 | header[23];
            }
        }
    }

    public class BitmapImage : BitmapSource
    {
        public BitmapImage() { }
        public BitmapImage(Uri uriSource) { UriSource = uriSource; }
        public Uri UriSource { get; set; }
    }

    public class WriteableBitmap : BitmapSource
    {
        /// <summary>
        /// Nothing is rendered and the pixel size stays 0 by 0, whereas Silverlight draws the
        /// element into a bitmap of its rendered size.
        /// </summary>
        public WriteableBitmap(UIElement element, Transform transform) { }
    }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {
        public Duration Duration { get; set; }
        /// <summary>
        /// Completed is never raised here, since nothing runs, whereas Silverlight raises it when
        /// the timeline finishes.
        /// </summary>
        public event EventHandler Completed;
    }

    public class DoubleAnimation : Timeline
    {
        public double? From { get; set; }
        public double? To { get; set; }
    }

    public class Storyboard : Timeline
    {
        private static readonly DependencyProperty TargetProperty = DependencyProperty.RegisterAttached("Target", typeof(DependencyObject), typeof(Storyboard), null);
        private static readonly DependencyProperty TargetPropertyProperty = DependencyProperty.RegisterAttached("TargetProperty", typeof(PropertyPath), typeof(Storyboard), null);

        public List<Timeline> Children { get; } = new List<Timeline>();

        /// <summary>Nothing is animated in the stand-in.</summary>
        public void Begin() { }

        public static void SetTarget(Timeline timeline, DependencyObject target) { timeline.SetValue(TargetProperty, target); }
        public static void SetTargetProperty(Timeline element, PropertyPath path) { element.SetValue(TargetPropertyProperty, path); }
    }
}
