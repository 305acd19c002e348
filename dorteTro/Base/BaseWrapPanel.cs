/*
 * A WrapPanel that, once loaded, takes the current ActualWidth of its Hoster element as its own
 * width.
 */
using System.Windows.Controls;
using System.Windows;

namespace dorteTro.Base
{
    public class BaseWrapPanel : WrapPanel
    {

        public static readonly DependencyProperty HosterProperty = DependencyProperty.Register("Hoster", typeof(FrameworkElement), typeof(BaseWrapPanel), null);
        public FrameworkElement Hoster
        {
            get { return (FrameworkElement)GetValue(HosterProperty); }
            set { SetValue(HosterProperty, value); }
        }
        public BaseWrapPanel()
            : base()
        {
            this.Loaded += BaseWrapPanel_Loaded;
        }

        void BaseWrapPanel_Loaded(object sender, RoutedEventArgs e)
        {
            // Hoster must be set by load time; later size changes of the Hoster are not followed.
            this.Width = Hoster.ActualWidth;
        }
    }
}
