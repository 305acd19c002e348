// Stand-in for the web page and the Silverlight plug-in that host the application: it gives the
// app the page's query string, the out-of-browser flag and icon and the address it was loaded from,
// answers its web requests from a folder (LocalServer), creates App, raises Startup on the
// dispatcher thread and pumps it until nothing is pending, then raises Exit. It prints what the
// page shows: message boxes, navigations, script calls, the RootVisual tree and the shell's loading
// block, and the files of the application's isolated store after exit (--clear-storage empties it
// before the start).
using System;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media;

namespace dorteTro.Host
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            string query = "", icon = "icon_64_12.png", server = System.IO.Path.Combine(AppContext.BaseDirectory, "server");
            bool oob = false, update = false, clear = false;
            for (int i = 0; i < args.Length; i++)
            {
                switch (args[i])
                {
                    case "--query": query = args[++i]; break;
                    case "--icon": icon = args[++i]; break;
                    case "--server": server = args[++i]; break;
                    case "--oob": oob = true; break;
                    case "--update": update = true; break;
                    case "--clear-storage": clear = true; break;
                    default:
                        Console.Error.WriteLine("usage: dorteTro.Host [--server DIR] [--icon icon_64_<dealer>.png] [--query \"a=b&c=d\"] [--oob [--update]] [--clear-storage]");
                        return 2;
                }
            }
            LocalServer.Register(server);
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                if (clear)
                    foreach (string file in store.GetFileNames())
                        store.DeleteFile(file);
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] parts = pair.Split('=', 2);
                HtmlPage.Document.QueryString[parts[0]] = parts.Length > 1 ? parts[1] : "";
            }
            Deployment.Current.OutOfBrowserSettings.Icons.Add(new Icon { Source = new Uri(icon, UriKind.Relative) });

            App app = new App();
            app.IsRunningOutOfBrowser = oob;
            app.UpdateFound = update;
            app.Host.Source = new Uri("https://deploy.example/client/");

            Deployment.Current.Dispatcher.BeginInvoke(app.RaiseStartup);
            Deployment.Current.Dispatcher.Run();
            Console.WriteLine("RootVisual:");
            Print(app.RootVisual, "  ");
            Grid root = app.RootVisual as Grid;
            ShellViewModel shell = root == null ? null : root.Children.OfType<FrameworkElement>().Select(c => c.DataContext).OfType<ShellViewModel>().FirstOrDefault();
            if (shell != null)
                Console.WriteLine("Loading block: Percentage " + shell.Percentage + ", ModulName " + shell.ModulName + ", Visible " + shell.Visible);
            Deployment.Current.Dispatcher.BeginInvoke(app.RaiseExit);
            Deployment.Current.Dispatcher.Run();
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                Console.WriteLine("Isolated storage after exit: " + string.Join(", ", store.GetFileNames()));
            return 0;
        }

        private static void Print(DependencyObject element, string indent)
        {
            if (element == null)
            {
                Console.WriteLine(indent + "(none)");
                return;
            }
            FrameworkElement fe = element as FrameworkElement;
            string line = indent + element.GetType().Name;
            if (fe != null && !string.IsNullOrEmpty(fe.Name)) line += " " + fe.Name;
            if (fe != null && fe.DataContext != null) line += " DataContext=" + fe.DataContext.GetType().Name;
            Console.WriteLine(line);
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
                Print(VisualTreeHelper.GetChild(element, i), indent + "  ");
        }
    }
}
