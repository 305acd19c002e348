// Stand-in for Silverlight 5's System.Windows core (Application, Deployment, dependency
// properties, elements, geometry and event types). Values are kept and events are raised when the
// code raises them; nothing is laid out or drawn. Real work only where a job computes its result
// through it: GetResourceStream reads the dealer's zip package.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Resources;
using System.Windows.Threading;

namespace System.Windows
{
    /// <summary>
    /// Imitates the Silverlight System.Windows types the library touches: values are kept and
    /// events fire only when code calls them, and everything the page would show goes to
    /// SilverlightHost.Shown and the console.
    /// </summary>
    public delegate void StartupEventHandler(object sender, StartupEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate void CheckAndDownloadUpdateCompletedEventHandler(object sender, CheckAndDownloadUpdateCompletedEventArgs e);

    public class StartupEventArgs : EventArgs { }

    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public ApplicationUnhandledExceptionEventArgs(Exception ex, bool handled) { ExceptionObject = ex; Handled = handled; }
        public Exception ExceptionObject { get; set; }
        public bool Handled { get; set; }
    }

    public class CheckAndDownloadUpdateCompletedEventArgs : AsyncCompletedEventArgs
    {
        public CheckAndDownloadUpdateCompletedEventArgs(bool updateAvailable, Exception error) : base(error, false, null)
        {
            UpdateAvailable = updateAvailable;
        }
        public bool UpdateAvailable { get; private set; }
    }

    /// <summary>
    /// The plug-in's application object. The host sets IsRunningOutOfBrowser, UpdateFound and
    /// Host.Source, and raises Startup, Exit and UnhandledException through the Raise methods.
    /// </summary>
    public class Application
    {
        public Application()
        {
            Current = this;
            Resources = new ResourceDictionary();
            Host = new SilverlightHost();
        }

        public static Application Current { get; private set; }
        public UIElement RootVisual { get; set; }
        public ResourceDictionary Resources { get; set; }
        public SilverlightHost Host { get; private set; }
        public bool IsRunningOutOfBrowser { get; set; }
        /// <summary>Host's part: whether the out-of-browser update check finds an update.</summary>
        public bool UpdateFound { get; set; }

        public event StartupEventHandler Startup;
        public event EventHandler Exit;
        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;
        public event CheckAndDownloadUpdateCompletedEventHandler CheckAndDownloadUpdateCompleted;

        /// <summary>
        /// Silverlight asks the server for a newer package; here the outcome is read from
        /// UpdateFound when the call starts, and the completed event is queued on Dispatcher.Main.
        /// </summary>
        public void CheckAndDownloadUpdateAsync()
        {
            bool found = UpdateFound;
            SilverlightHost.Show("update check: " + (found ? "update downloaded" : "no update"));
            Dispatcher.Main.BeginInvoke(() =>
            {
                if (CheckAndDownloadUpdateCompleted != null)
                    CheckAndDownloadUpdateCompleted(this, new CheckAndDownloadUpdateCompletedEventArgs(found, null));
            });
        }

        /// <summary>
        /// Returns the entry of the zip package named by the relative uri, names compared without
        /// regard to case, or null when the package holds none.
        /// </summary>
        public static StreamResourceInfo GetResourceStream(StreamResourceInfo zipPackageStreamResourceInfo, Uri uriResource)
        {
            zipPackageStreamResourceInfo.Stream.Position = 0;
            using (ZipArchive zip = new ZipArchive(zipPackageStreamResourceInfo.Stream, ZipArchiveMode.Read, true))
            {
                ZipArchiveEntry entry = zip.Entries.FirstOrDefault(e => string.Equals(e.FullName, uriResource.OriginalString, StringComparison.OrdinalIgnoreCase));
                if (entry == null)
                    return null;
                MemoryStream ms = new MemoryStream();
                using (Stream s = entry.Open())
                    s.CopyTo(ms);
                ms.Position = 0;
                return new StreamResourceInfo(ms, "");
            }
        }

        public void RaiseStartup()
        {
            if (Startup != null) Startup(this, new StartupEventArgs());
        }

        public void RaiseExit()
        {
            if (Exit != null) Exit(this, EventArgs.Empty);
        }

        /// <summary>Hands an exception to UnhandledException; true when a handler marked it handled.</summary>
        public bool RaiseUnhandledException(Exception e)
        {
            ApplicationUnhandledExceptionEventArgs args = new ApplicationUnhandledExceptionEventArgs(e, false);
            if (UnhandledException != null) UnhandledException(this, args);
            return args.Handled;
        }
    }

    /// <summary>
    /// The plug-in: the address the application was loaded from, and what the page shows.
    /// </summary>
    public class SilverlightHost
    {
        public Uri Source { get; set; }

        /// <summary>Every line the page showed (message boxes, navigations, script calls).</summary>
        public static readonly List<string> Shown = new List<string>();

        public static void Show(string line)
        {
            lock (Shown) Shown.Add(line);
            Console.WriteLine(line);
        }
    }

    public class Deployment
    {
        static Deployment() { Current = new Deployment(); }
        public static Deployment Current { get; private set; }
        public OutOfBrowserSettings OutOfBrowserSettings { get; } = new OutOfBrowserSettings();
        public Dispatcher Dispatcher { get { return Dispatcher.Main; } }
    }

    public class OutOfBrowserSettings
    {
        public Collection<Icon> Icons { get; } = new Collection<Icon>();
    }

    public class Icon
    {
        public Uri Source { get; set; }
    }

    public enum MessageBoxResult { None, OK, Cancel }

    public static class MessageBox
    {
        /// <summary>
        /// Silverlight shows a modal dialog and waits for it to close; this stub only writes the
        /// text to the host log and returns OK at once.
        /// </summary>
        public static MessageBoxResult Show(string messageText)
        {
            SilverlightHost.Show("MessageBox: " + messageText);
            return MessageBoxResult.OK;
        }
    }

    public class ResourceDictionary : Dictionary<object, object>
    {
        public Collection<ResourceDictionary> MergedDictionaries { get; } = new Collection<ResourceDictionary>();
    }

    public class DataTemplate { }

    public enum Visibility { Visible, Collapsed }
    public enum HorizontalAlignment { Left, Center, Right, Stretch }
    public enum VerticalAlignment { Top, Center, Bottom, Stretch }

    public struct Point
    {
        public Point(double x, double y) : this() { X = x; Y = y; }
        public double X { get; set; }
        public double Y { get; set; }
    }

    public struct Size
    {
        public Size(double width, double height) : this() { Width = width; Height = height; }
        public double Width { get; set; }
        public double Height { get; set; }
    }

    public struct Rect
    {
        public Rect(double x, double y, double width, double height) : this()
        {
            X = x; Y = y; Width = width; Height = height;
        }
        public double X { get; set; }
        public double Y { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double Left { get { return X; } }
        public double Top { get { return Y; } }
        public bool IsEmpty { get { return Width < 0; } }
    }

    public struct Duration
    {
        public Duration(TimeSpan timeSpan) : this() { TimeSpan = timeSpan; }
        public TimeSpan TimeSpan { get; private set; }
        public static implicit operator Duration(TimeSpan timeSpan) { return new Duration(timeSpan); }
    }

    public class PropertyPath
    {
        public PropertyPath(object parameter) { Path = parameter is DependencyProperty ? ((DependencyProperty)parameter).Name : Convert.ToString(parameter); }
        public string Path { get; private set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback) { PropertyChangedCallback = propertyChangedCallback; }
        public PropertyChangedCallback PropertyChangedCallback { get; private set; }
    }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        public DependencyPropertyChangedEventArgs(DependencyProperty property, object oldValue, object newValue)
        {
            Property = property; OldValue = oldValue; NewValue = newValue;
        }
        public DependencyProperty Property { get; private set; }
        public object OldValue { get; private set; }
        public object NewValue { get; private set; }
    }

    public class DependencyProperty
    {
        private DependencyProperty(string name, Type propertyType, PropertyMetadata metadata)
        {
            Name = name;
            Metadata = metadata;
            DefaultValue = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
        }
        internal string Name { get; private set; }
        internal PropertyMetadata Metadata { get; private set; }
        internal object DefaultValue { get; private set; }

        /// <summary>
        /// ownerType is ignored in this stub, and the default value is always the type's zero or
        /// null, since this PropertyMetadata carries no default value as Silverlight's can.
        /// </summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType, PropertyMetadata typeMetadata)
        {
            return new DependencyProperty(name, propertyType, typeMetadata);
        }

        public static DependencyProperty RegisterAttached(string name, Type propertyType, Type ownerType, PropertyMetadata defaultMetadata)
        {
            return new DependencyProperty(name, propertyType, defaultMetadata);
        }
    }

    /// <summary>
    /// Keeps property values and calls a property's change callback when its value changes.
    /// </summary>
    public class DependencyObject
    {
        private readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();

        public Dispatcher Dispatcher { get { return Dispatcher.Main; } }

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            values[dp] = value;
            if (!Equals(old, value) && dp.Metadata != null && dp.Metadata.PropertyChangedCallback != null)
                dp.Metadata.PropertyChangedCallback(this, new DependencyPropertyChangedEventArgs(dp, old, value));
        }
    }

    public class RoutedEventArgs : EventArgs
    {
        public object OriginalSource { get; set; }
    }

    public class RoutedEvent
    {
        public RoutedEvent(string name) { Name = name; }
        public string Name { get; private set; }
    }

    public class SizeChangedEventArgs : RoutedEventArgs
    {
        public Size NewSize { get; set; }
    }

    public class UIElement : DependencyObject
    {
        public static readonly RoutedEvent MouseLeftButtonDownEvent = new RoutedEvent("MouseLeftButtonDown");
        public static readonly RoutedEvent MouseLeftButtonUpEvent = new RoutedEvent("MouseLeftButtonUp");

        private readonly List<KeyValuePair<RoutedEvent, Delegate>> handlers = new List<KeyValuePair<RoutedEvent, Delegate>>();

        public event MouseEventHandler MouseMove;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event RoutedEventHandler GotFocus;

        public Visibility Visibility { get; set; }
        public bool AllowDrop { get; set; }
        public bool IsHitTestVisible { get; set; }
        public Transform RenderTransform { get; set; }
        public Point RenderTransformOrigin { get; set; }
        public Size RenderSize { get; set; }

        /// <summary>
        /// handledEventsToo is ignored in this stub; the handler is only added to a list.
        /// </summary>
        public void AddHandler(RoutedEvent routedEvent, Delegate handler, bool handledEventsToo)
        {
            handlers.Add(new KeyValuePair<RoutedEvent, Delegate>(routedEvent, handler));
        }

        public void RemoveHandler(RoutedEvent routedEvent, Delegate handler)
        {
            handlers.Remove(new KeyValuePair<RoutedEvent, Delegate>(routedEvent, handler));
        }

        /// <summary>
        /// Both are empty in this stub: no layout pass runs and no mouse capture is released,
        /// unlike Silverlight.
        /// </summary>
        public void UpdateLayout() { }
        public void ReleaseMouseCapture() { }
    }

    public class FrameworkElement : UIElement
    {
        public event RoutedEventHandler Loaded;
        public event RoutedEventHandler Unloaded;
        public event EventHandler LayoutUpdated;

        public string Name { get; set; }
        public DependencyObject Parent { get; internal set; }
        public object DataContext { get; set; }
        public double Width { get; set; }
        public double Height { get; set; }
        public double MinWidth { get; set; }
        public double MinHeight { get; set; }
        /// <summary>
        /// Settable in this stub; in Silverlight ActualWidth and ActualHeight are read-only and
        /// come from layout.
        /// </summary>
        public double ActualWidth { get; set; }
        public double ActualHeight { get; set; }
        public Cursor Cursor { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }

        /// <summary>No bindings exist in the stand-in, so there is never an expression.</summary>
        public BindingExpression GetBindingExpression(DependencyProperty dp)
        {
            return null;
        }
    }
}
