/*
 * Holds the target rectangle of one collage tile as a plain Rect and animates four dependency
 * properties, Left, Top, Width and Height, from zero up to that rectangle's values. Callers set
 * CollageRect and then call Animate, and anything bound to the dependency properties sees the
 * values grow over half a second. Angle and Picture are only stored here.
 */
using System;
using System.Windows;
using System.Windows.Media.Animation;
using dorteTro.Infrastructure.Contracts.Models;

namespace dorteTro.Base
{
    public class CollageRectContainer : DependencyObject
    {
        /// <summary>
        /// Registered without metadata, so each of these double properties reads 0 until it is set
        /// or animated.
        /// </summary>
        public static readonly DependencyProperty TopProperty = DependencyProperty.Register(
            "Top",
            typeof(double),
            typeof(CollageRectContainer),
            null);

        public static readonly DependencyProperty LeftProperty = DependencyProperty.Register(
            "Left",
            typeof(double),
            typeof(CollageRectContainer),
            null);

        public static readonly DependencyProperty WidthProperty = DependencyProperty.Register(
            "Width",
            typeof(double),
            typeof(CollageRectContainer),
            null);

        public static readonly DependencyProperty HeightProperty = DependencyProperty.Register(
            "Height",
            typeof(double),
            typeof(CollageRectContainer),
            null);

        public static readonly DependencyProperty AngleProperty = DependencyProperty.Register(
            "Angle",
            typeof(double),
            typeof(CollageRectContainer),
            null);

        /// <summary>
        /// Replaced by a fresh storyboard on every call to Animate, so only the latest one is kept.
        /// </summary>
        private Storyboard story;

        /// <summary>
        /// A plain CLR property, not a dependency property, so changing it moves nothing until
        /// Animate is called again.
        /// </summary>
        public Rect CollageRect { get; set; }

        /// <summary>
        /// Animates the CollageRectContainer's parameters.
        /// </summary>
        public void Animate()
        {
            // Falls back to a 300 by 300 tile at the origin, also for a rect never assigned, so the
            // animations always have a usable target size.
            if (CollageRect.IsEmpty || (CollageRect.Width == 0 && CollageRect.Height == 0))
            {
                CollageRect = new Rect(0, 0, 300, 300);
            }

            story = new Storyboard();

            story.Completed += story_Completed;

            // Shared by all four animations so they start and finish together.
            Duration d = new TimeSpan(0, 0, 0, 0, 500);

            // Each value rises linearly from 0 to its target. For a rect (40, 60, 200, 100), at
            // 250 ms Left is 20, Top 30, Width 100 and Height 50.
            var topAnimation = new DoubleAnimation { From = 0, To = CollageRect.Top, Duration = d };
            var leftAnimation = new DoubleAnimation { From = 0, To = CollageRect.Left, Duration = d };
            var widthAnimation = new DoubleAnimation { From = 0, To = CollageRect.Width, Duration = d };
            var heightAnimation = new DoubleAnimation { From = 0, To = CollageRect.Height, Duration = d };

            story.Children.Add(leftAnimation);
            story.Children.Add(topAnimation);
            story.Children.Add(heightAnimation);
            story.Children.Add(widthAnimation);

            Storyboard.SetTargetProperty(leftAnimation, new PropertyPath(LeftProperty));
            Storyboard.SetTargetProperty(topAnimation, new PropertyPath(TopProperty));
            Storyboard.SetTargetProperty(widthAnimation, new PropertyPath(WidthProperty));
            Storyboard.SetTargetProperty(heightAnimation, new PropertyPath(HeightProperty));

            // Targeting this object directly lets Begin run without a containing element, while
            // the property paths set above pick which dependency property each animation drives.
            Storyboard.SetTarget(leftAnimation, this);
            Storyboard.SetTarget(topAnimation, this);
            Storyboard.SetTarget(widthAnimation, this);
            Storyboard.SetTarget(heightAnimation, this);

            story.Begin();
        }

        private void story_Completed(object sender, EventArgs e)
        {
        }

        public double Top
        {
            // Returns the current effective value, so while the storyboard runs it reports the
            // animated value rather than the last one assigned.
            get { return (double)GetValue(TopProperty); }
            set { SetValue(TopProperty, value); }
        }

        public double Left
        {
            get { return (double)GetValue(LeftProperty); }
            set { SetValue(LeftProperty, value); }
        }

        public double Width
        {
            get { return (double)GetValue(WidthProperty); }
            set { SetValue(WidthProperty, value); }
        }

        public double Height
        {
            get { return (double)GetValue(HeightProperty); }
            set { SetValue(HeightProperty, value); }
        }

        public double Angle
        {
            get { return (double)GetValue(AngleProperty); }
            set { SetValue(AngleProperty, value); }
        }

        public ImageData Picture { get; set; }
    }
}
