// Stand-in for Silverlight 5's browser bridge (System.Windows.Browser), its dispatcher
// (System.Windows.Threading), XamlReader, StreamResourceInfo, data views (System.Windows.Data,
// System.ComponentModel.ICollectionView), input types and IsolatedStorageSettings. Real work where a
// job's result goes through it: the dispatcher runs queued work on the thread the host pumps,
// the collection view filters, XamlReader reads a ResourceDictionary's keyed entries, and the
// settings are kept in the application's isolated store.
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Threading;
using System.Windows.Threading;
using System.Xml.Linq;

namespace System.Windows.Browser
{
    public static class HtmlPage
    {
        public static HtmlDocument Document { get; } = new HtmlDocument();
        public static HtmlWindow Window { get; } = new HtmlWindow();
    }

    public class HtmlDocument
    {
        /// <summary>Filled by the host from the page's query string.</summary>
        public IDictionary<string, string> QueryString { get; } = new Dictionary<string, string>();
    }

    public class HtmlWindow
    {
        public void Navigate(Uri navigateToUri, string target)
        {
            // The browser is not navigated; a line of text goes to SilverlightHost.Show instead.
            SilverlightHost.Show("Navigate: " + navigateToUri + " (" + target + ")");
        }

        public object Invoke(string name, params object[] args)
        {
            // No script function is called, so the result is always null, whatever the page's
            // function would return.
            SilverlightHost.Show("Script: " + name + "(" + string.Join(", ", args) + ")");
            return null;
        }
    }

    public static class HttpUtility
    {
        public static string HtmlDecode(string html) { return System.Net.WebUtility.HtmlDecode(html); }
    }
}

namespace System.Windows.Threading
{
    /// <summary>
    /// The UI thread's queue. Run, called by the host on its thread, runs queued actions and the
    /// WebClient callbacks posted to it until nothing is queued or under way; an exception thrown
    /// there goes to Application.UnhandledException, as the plug-in does.
    /// </summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher Main = new Dispatcher();
        private readonly Queue<Action> queue = new Queue<Action>();
        private int operations;

        public void BeginInvoke(Action a)
        {
            lock (queue)
            {
                queue.Enqueue(a);
                Monitor.PulseAll(queue);
            }
        }

        public void Run()
        {
            SynchronizationContext previous = SynchronizationContext.Current;
            SynchronizationContext.SetSynchronizationContext(new DispatcherContext(this));
            try
            {
                while (true)
                {
                    Action next;
                    lock (queue)
                    {
                        // After 60 seconds with nothing queued but operations still counted, Run
                        // returns and leaves them unfinished, whereas Silverlight's UI thread goes
                        // on waiting.
                        while (queue.Count == 0 && operations > 0)
                            if (!Monitor.Wait(queue, 60000)) return;
                        if (queue.Count == 0) return;
                        next = queue.Dequeue();
                    }
                    try
                    {
                        next();
                    }
                    catch (Exception e)
                    {
                        if (Application.Current == null || !Application.Current.RaiseUnhandledException(e)) throw;
                    }
                }
            }
            finally
            {
                SynchronizationContext.SetSynchronizationContext(previous);
            }
        }

        private void Count(int change)
        {
            lock (queue)
            {
                operations += change;
                Monitor.PulseAll(queue);
            }
        }

        private class DispatcherContext : SynchronizationContext
        {
            private readonly Dispatcher dispatcher;
            public DispatcherContext(Dispatcher dispatcher) { this.dispatcher = dispatcher; }
            public override void Post(SendOrPostCallback d, object state) { dispatcher.BeginInvoke(() => d(state)); }
            public override void OperationStarted() { dispatcher.Count(1); }
            public override void OperationCompleted() { dispatcher.Count(-1); }
            public override SynchronizationContext CreateCopy() { return this; }
        }
    }
}

namespace System.Windows.Markup
{
    public static class XamlReader
    {
        /// <summary>
        /// Reads a ResourceDictionary: each x:Key'd entry is kept under its key, as its text when it
        /// has no child elements, else as its element. Other roots give null.
        /// </summary>
        public static object Load(string xaml)
        {
            XElement root = XElement.Parse(xaml);
            if (root.Name.LocalName != "ResourceDictionary")
                return null;
            ResourceDictionary dictionary = new ResourceDictionary();
            foreach (XElement entry in root.Elements())
            {
                XAttribute key = entry.Attributes().FirstOrDefault(a => a.Name.LocalName == "Key");
                // A repeated key overwrites the earlier entry here rather than failing, as a
                // duplicate key does in Silverlight.
                if (key != null)
                    dictionary[key.Value] = entry.HasElements ? (object)entry : entry.Value;
            }
            return dictionary;
        }
    }
}

namespace System.Windows.Resources
{
    public class StreamResourceInfo
    {
        public StreamResourceInfo(Stream stream, string contentType) { Stream = stream; ContentType = contentType; }
        public Stream Stream { get; private set; }
        public string ContentType { get; private set; }
    }
}

namespace System.Windows.Input
{
    public class Cursor
    {
        internal Cursor(string name) { Name = name; }
        public string Name { get; private set; }
        public override string ToString() { return Name; }
    }

    public static class Cursors
    {
        public static readonly Cursor Arrow = new Cursor("Arrow");
        public static readonly Cursor Hand = new Cursor("Hand");
        public static readonly Cursor Wait = new Cursor("Wait");
    }

    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);

    public class MouseEventArgs : RoutedEventArgs
    {
        public Point Position { get; set; }
        /// <summary>
        /// relativeTo is ignored and the stored Position is returned, whereas Silverlight gives the
        /// point in that element's coordinates.
        /// </summary>
        public Point GetPosition(UIElement relativeTo) { return Position; }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get; set; }
    }
}

namespace System.Windows.Data
{
    public delegate void FilterEventHandler(object sender, FilterEventArgs e);

    public class FilterEventArgs : EventArgs
    {
        public FilterEventArgs(object item) { Item = item; Accepted = true; }
        public object Item { get; private set; }
        public bool Accepted { get; set; }
    }

    /// <summary>A view over Source that lists the items every Filter handler accepts.</summary>
    public class CollectionViewSource
    {
        public CollectionViewSource() { View = new FilteredView(this); }
        /// <summary>
        /// Setting Source does not rebuild the view: items cached by an earlier enumeration stay
        /// until Refresh, unlike Silverlight, which makes a new view for the new source.
        /// </summary>
        public object Source { get; set; }
        public event FilterEventHandler Filter;
        public ICollectionView View { get; private set; }

        private class FilteredView : ICollectionView
        {
            private readonly CollectionViewSource owner;
            private List<object> items;
            public FilteredView(CollectionViewSource owner) { this.owner = owner; }

            public void Refresh()
            {
                items = new List<object>();
                foreach (object item in (IEnumerable)owner.Source ?? new object[0])
                {
                    FilterEventArgs e = new FilterEventArgs(item);
                    if (owner.Filter != null) owner.Filter(owner, e);
                    if (e.Accepted) items.Add(item);
                }
            }

            public IEnumerator GetEnumerator()
            {
                if (items == null) Refresh();
                return items.GetEnumerator();
            }
        }
    }

    public class Binding
    {
        public PropertyPath Path { get; set; }
    }

    public class BindingExpression
    {
        public object DataItem { get; set; }
        public Binding ParentBinding { get; set; }
    }
}

namespace System.ComponentModel
{
    public interface ICollectionView : IEnumerable
    {
        void Refresh();
    }

    public static class DesignerProperties
    {
        /// <summary>
        /// This always returns false, whereas Silverlight returns true inside a design tool.
        /// </summary>
        public static bool GetIsInDesignMode(System.Windows.DependencyObject element) { return false; }
    }
}

namespace System.IO.IsolatedStorage
{
    /// <summary>
    /// Application settings kept as a file of the application's isolated store, so a saved
    /// setting is there after a restart.
    /// </summary>
    public class IsolatedStorageSettings
    {
        private const string FileName = "__ApplicationSettings";
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static IsolatedStorageSettings applicationSettings;

        public static IsolatedStorageSettings ApplicationSettings
        {
            get
            {
                if (applicationSettings == null)
                {
                    applicationSettings = new IsolatedStorageSettings();
                    // Every value reloads as its text, so Add("count", 3) followed by Save gives
                    // the string "3" after a restart, whereas Silverlight keeps the saved type.
                    using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                        if (store.FileExists(FileName))
                            using (Stream s = store.OpenFile(FileName, FileMode.Open, FileAccess.Read))
                                foreach (XElement e in XElement.Load(s).Elements())
                                    applicationSettings.values[(string)e.Attribute("key")] = e.Value;
                }
                return applicationSettings;
            }
        }

        public bool Contains(string key) { return values.ContainsKey(key); }
        public void Add(string key, object value) { values.Add(key, value); }
        public object this[string key] { get { return values[key]; } set { values[key] = value; } }

        /// <summary>
        /// Only an explicit Save writes the file, whereas Silverlight also saves the settings when
        /// the application exits.
        /// </summary>
        public void Save()
        {
            XElement root = new XElement("Settings", values.Select(v => new XElement("Setting", new XAttribute("key", v.Key), Convert.ToString(v.Value))));
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
            using (Stream s = store.OpenFile(FileName, FileMode.Create, FileAccess.Write))
                root.Save(s);
        }
    }
}
