/*
 * Stands in for the browser page. Reset gives each test a new temp folder that LocalServer serves,
 * an empty isolated store, the chosen query string and an icon that names the dealer, and clears
 * static lists other code fills. Write and WritePackage lay out server files under host-first
 * paths, Pump runs dispatcher work to the end, and StartApp starts a whole App. Zip, Package and
 * Png build binary content. Parallel test runs are turned off because all this state is static and
 * shared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Resources;
using dorteTro.Host;
using dorteTro.Infrastructure.Contracts.Models;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace dorteTro.Tests
{
    /// <summary>
    /// Plays the page's part for the tests: a fresh server folder answered through LocalServer as
    /// stubs/Host does, an empty isolated store, the query string and icon, and the dispatcher pump.
    /// </summary>
    public static class TestHost
    {
        /// <summary>
        /// Root of the current fake server; set by Reset, so Write and Read need Reset first.
        /// </summary>
        public static string Server;

        /// <summary>
        /// query holds "name=value" pairs joined by "&amp;". iconDealer is the number put in the
        /// icon file name, 12 by default.
        /// </summary>
        public static void Reset(string query = "", int iconDealer = 12)
        {
            // Deletes files from earlier tests so checks on stored files start from nothing.
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                foreach (string file in store.GetFileNames())
                    store.DeleteFile(file);
            // A new GUID folder each time, so no earlier test's files can answer a request.
            Server = Path.Combine(Path.GetTempPath(), "dorteTro.Tests", Guid.NewGuid().ToString("N"));
            LocalServer.Register(Server);
            HtmlPage.Document.QueryString.Clear();
            foreach (string pair in query.Split('&', StringSplitOptions.RemoveEmptyEntries))
                HtmlPage.Document.QueryString[pair.Split('=')[0]] = pair.Split('=')[1];
            Deployment.Current.OutOfBrowserSettings.Icons.Clear();
            // The dealer number travels in the icon name icon_64_<dealer>.png.
            Deployment.Current.OutOfBrowserSettings.Icons.Add(new Icon { Source = new Uri("icon_64_" + iconDealer + ".png", UriKind.Relative) });
            SilverlightHost.Shown.Clear();
            SubDealerModel.ModulStreams.Clear();
        }

        public static void Write(string path, string text)
        {
            Write(path, Encoding.UTF8.GetBytes(text));
        }

        public static void Write(string path, byte[] data)
        {
            // Paths begin with a host name and are placed below Server; missing folders are
            // created.
            string full = Path.Combine(Server, path);
            Directory.CreateDirectory(Path.GetDirectoryName(full));
            File.WriteAllBytes(full, data);
        }

        public static string Read(string path)
        {
            return File.ReadAllText(Path.Combine(Server, path));
        }

        /// <summary>Runs the action on the dispatcher, then everything it leads to.</summary>
        public static void Pump(Action action)
        {
            // The action is queued and Run works through the queue, so anything the action queues
            // in turn also runs before Pump returns.
            Deployment.Current.Dispatcher.BeginInvoke(action);
            Deployment.Current.Dispatcher.Run();
        }

        public static App StartApp(bool outOfBrowser = false)
        {
            App app = new App();
            app.IsRunningOutOfBrowser = outOfBrowser;
            // Module refs resolve against this client folder.
            app.Host.Source = new Uri("https://deploy.example/client/");
            Pump(app.RaiseStartup);
            return app;
        }

        public static byte[] Png(int width, int height)
        {
            // The PNG signature sits at offset 0, and width and height go at offsets 16 and 20,
            // where the IHDR chunk keeps them; the rest stays zero. Reversing BitConverter's
            // little-endian bytes gives PNG's big-endian order.
            byte[] png = new byte[32];
            Encoding.Latin1.GetBytes("\u0089PNG\r\n\u001a\n").CopyTo(png, 0);
            BitConverter.GetBytes(width).Reverse().ToArray().CopyTo(png, 16);
            BitConverter.GetBytes(height).Reverse().ToArray().CopyTo(png, 20);
            return png;
        }

        public static byte[] Zip(Dictionary<string, byte[]> entries)
        {
            MemoryStream ms = new MemoryStream();
            // leaveOpen keeps the stream usable after the archive is disposed, which is when the
            // central directory is written, so ToArray returns a complete zip.
            using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                foreach (KeyValuePair<string, byte[]> entry in entries)
                    using (Stream s = zip.CreateEntry(entry.Key).Open())
                        s.Write(entry.Value);
            return ms.ToArray();
        }

        public static StreamResourceInfo Package(params string[] nameAndText)
        {
            // Arguments alternate entry name and text; a repeated name keeps the last text.
            Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
            for (int i = 0; i < nameAndText.Length; i += 2)
                entries[nameAndText[i]] = Encoding.UTF8.GetBytes(nameAndText[i + 1]);
            return new StreamResourceInfo(new MemoryStream(Zip(entries)), "");
        }

        /// <summary>
        /// DE and EN sections keyed by TextID. The title's entities are escaped twice so that after
        /// XML parsing they still reach the translator as entity text.
        /// </summary>
        public const string Texts = "<Texts><DE><Translation><TextID>Shop.Title</TextID><Translated>Gr&amp;uuml;&amp;szlig;e</Translated></Translation>"
            + "<Translation><TextID>DorteTro.Messages.AdressModel.ZipInvalid</TextID><Translated>PLZ falsch</Translated></Translation>"
            + "<Translation><TextID>DorteTro.Messages.AdressModel.EmailInvalid</TextID><Translated>E-Mail falsch</Translated></Translation>"
            + "<Translation><TextID>DorteTro.Messages.AdressModel.FirstNameMissing</TextID><Translated>Vorname fehlt</Translated></Translation></DE>"
            + "<EN><Translation><TextID>Shop.Title</TextID><Translated>Size</Translated></Translation></EN></Texts>";

        /// <summary>
        /// A dictionary with one color whose key fills {0}, so colors.xaml and styles.xaml each
        /// hold one known key.
        /// </summary>
        public const string Dictionary = "<ResourceDictionary xmlns=\"http://schemas.microsoft.com/winfx/2006/xaml/presentation\" xmlns:x=\"http://schemas.microsoft.com/winfx/2006/xaml\"><Color x:Key=\"{0}\">#FF000000</Color></ResourceDictionary>";

        /// <summary>
        /// Writes a dealer's package folder; the subdealer.xml children and settings are given.
        /// </summary>
        public static void WritePackage(int dealer, string subDealer, string settings = "", string catalog = "")
        {
            // subdealer.xml gets the given children plus a fixed country, currency and language,
            // and the catalog text is wrapped in a Prism ModuleCatalog element.
            string p = "deploy.example/starters/" + dealer + "_online.zip/";
            Write(p + "colors.xaml", string.Format(Dictionary, "MainColor"));
            Write(p + "styles.xaml", string.Format(Dictionary, "HeaderStyle"));
            Write(p + "subdealer.xml", "<SubDealers><SubDealer><SubDealerID>" + dealer + "</SubDealerID>" + subDealer
                + "<Country><Code>DE</Code><FullVAT>19.5</FullVAT></Country><Currency><Code>EUR</Code></Currency><Language><Code>DE</Code></Language></SubDealer></SubDealers>");
            Write(p + "SUBDEALERSETTINGS.XML", "<Settings>" + settings + "</Settings>");
            Write(p + "texts.xml", Texts);
            Write(p + "ModulesCatalog.xaml", "<ModuleCatalog xmlns=\"clr-namespace:Microsoft.Practices.Prism.Modularity;assembly=Microsoft.Practices.Prism\">" + catalog + "</ModuleCatalog>");
        }

        public static string[] StoredFiles()
        {
            using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                return store.GetFileNames();
        }
    }
}
