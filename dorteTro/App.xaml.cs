/*
 * Starts the shop client and hands it a SubDealerModel filled on the way. When running out of
 * browser it first checks for an update, and it starts the client only if no update was installed.
 * StartClient reads a subdealer ID from the first out-of-browser icon's file name. If the host
 * page asks for a positive "reorder" order ID, the order XML supplies the ID instead.
 * StartClientDownload puts a start-screen image in a Grid as the root visual and runs a
 * StartLoader, whose Done either shows the inactive message or runs the BootStrapper. On exit,
 * downloaded module streams are saved unless an update was installed, and unhandled exceptions are
 * logged and shown.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Net;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Imaging;
using ICSharpCode.SharpZipLib.Zip;
using dorteTro.Base.Tools;
using dorteTro.Infrastructure.Contracts;
using dorteTro.Infrastructure.Contracts.Models;
using dorteTro.Tools;

namespace dorteTro {
    /// <summary>
    /// The Application for DorteTro Online Shop
    /// </summary>
    public partial class App : Application
    {
        #region Constructor
        public App()
        {
            // Startup picks the launch path, while the Exit and UnhandledException handlers both
            // read ShutDown to decide whether to do anything.
            this.Startup += this.Application_Startup;
            this.UnhandledException += this.Application_UnhandledException;
            this.Exit += new EventHandler(this.Application_Exit);
        }
        #endregion
        #region Member Variables
        /// <summary>
        /// Base address of the client. StartClientDownload derives the start-screen address from it
        /// by replacing every "client" in it with "startscreen".
        /// </summary>
        public string Source { get; set; }
        private string subDealerID = "";
        /// <summary>
        /// Shared model for the session, null until StartClient or Reorder creates it. The
        /// bootstrapper exports it to modules.
        /// </summary>
        SubDealerModel Subdealer;
        #endregion
        #region Basic Application Control
        /// <summary>
        /// Set only when an update was downloaded. It stops Application_Exit from saving module
        /// streams and stops Application_UnhandledException from logging or showing errors.
        /// </summary>
        private bool ShutDown = false;
        private StartupEventArgs args;

        private void CheckAndDownloadUpdateCompleted(object sender, CheckAndDownloadUpdateCompletedEventArgs e)
        {
            // An installed update needs a restart, so the client is not started on the old
            // version.
            if (e.Error == null && e.UpdateAvailable)
            {
                MessageBox.Show("The application has been updated." + Environment.NewLine +
                    "Please restart the application for the changes to take effect.");
                this.ShutDown = true;
                return;
            }
            else if (e.Error != null)
            {
                // When the check fails, the user is told, the error is logged, and the client
                // still starts with the current version.
                MessageBox.Show(
                    "An application update is available, but an error has occurred." + Environment.NewLine +
                    "This can happen, for example, when the update requires" + Environment.NewLine +
                    "a new version of Silverlight or requires elevated trust." + Environment.NewLine +
                    "To install the update, please visit the application home page."
                );
                dorteTro.Tools.ErrorLogger.LogError("CheckAndDownloadUpdateCompleted", e.Error.ToString());
            }
            this.StartClient();
        }

        private void Application_Startup(object sender, StartupEventArgs e)
        {
            
            args = e;
            
            // The update check only runs out of browser; in the browser the client starts at once.
            if (Application.Current.IsRunningOutOfBrowser)
            {
                Application.Current.CheckAndDownloadUpdateCompleted += this.CheckAndDownloadUpdateCompleted;
                Application.Current.CheckAndDownloadUpdateAsync();
            }
            else
            {
                // vom webserver
                this.StartClient();
            }
            
        }
        #endregion

        private void StartClient()
        {
            Console.WriteLine("Start");
            
            Source = "https://deploy.example/client/";

            // Example: an icon named "icon_x_42.png" gives "icon_x_42", which splits on "_" into
            // three parts; index 2 gives "42". With no icons or fewer than three parts this
            // throws, even on the reorder path.
            subDealerID = Deployment.Current.OutOfBrowserSettings.Icons[0].Source.OriginalString;
            subDealerID = System.IO.Path.GetFileNameWithoutExtension(subDealerID);
            subDealerID = subDealerID.Split("_".ToCharArray())[2];

            if (!Application.Current.IsRunningOutOfBrowser)
            {
               
                // Reorder is only possible in the browser, since the order ID comes from the host
                // page's query string.
                if(HtmlPage.Document.QueryString.ContainsKey("reorder"))
                {
                    string lOrderid = HtmlPage.Document.QueryString["reorder"];
                    int iOrderid = 0;
                    // TryParse leaves 0 for non-numeric text, so invalid, zero or negative values
                    // fall through to a normal start.
                    int.TryParse(lOrderid, out iOrderid);
                    
                    if(iOrderid > 0)
                    {
                        Reorder(iOrderid);
                        // Reorder builds its own model and calls StartClientDownload once the
                        // order XML arrives, so the normal start must not also run.
                        return;
                    }
                }
            }
          
           


            Subdealer = new SubDealerModel();
            // Convert.ToInt32 throws on anything that is not numeric.
            Subdealer.Data.SubDealerID = Convert.ToInt32(subDealerID);
            StartClientDownload();
        }

        private void StartClientDownload()
        {
        
            // The root visual must be a Grid: BootStrapper.InitializeShell casts RootVisual to
            // Grid and replaces its children with the shell.
            Grid g = new Grid();
            Image oImage = new Image();
            oImage.ImageOpened += oImage_ImageOpened;
            oImage.HorizontalAlignment = HorizontalAlignment.Center;
            oImage.VerticalAlignment = VerticalAlignment.Center;


            // For subdealer ID 42, the image address is Source with "client" replaced by
            // "startscreen", followed by "42.jpg".
            var imageSource = new BitmapImage(new Uri(Source.Replace("client", "startscreen") + Subdealer.Data.SubDealerID + ".jpg"));
            oImage.Source = imageSource;

            g.Children.Add(oImage);

            oImage.UpdateLayout();

            // The wait cursor stays until the grid's children are replaced by the shell.
            g.Cursor = Cursors.Wait;
            RootVisual = g;

            // Done is attached before Init, so the handler is in place however soon the loader
            // finishes.
            StartLoader loader = new StartLoader(Subdealer);
            loader.Done += this.loader_Done;
            loader.Init();

            return;

        }

        /// <summary>
        /// Starts two independent downloads. Nothing orders them, so thumbnails can arrive before
        /// or after the order XML; both fill the model created here.
        /// </summary>
        private void Reorder(int lOrderid)
        {
            Subdealer = new SubDealerModel();
            WebClient wc = new WebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            wc.OpenReadCompleted += new OpenReadCompletedEventHandler(this.wc_OpenReadCompleted);
            // Only the order XML leads on to the start screen; the thumbnails download just fills
            // Subdealer.Thumbs.
            wc.OpenReadAsync(new Uri("https://shop.example/shop/orderxml/" + lOrderid));

            WebClient wc_thumbs = new WebClient();
            wc_thumbs.OpenReadCompleted += new OpenReadCompletedEventHandler(this.wct_OpenReadCompleted);
            wc_thumbs.OpenReadAsync(new Uri("https://shop.example/shop/orderthumbs/" + lOrderid));
        }

        #region DownloadXml
        /// <summary>
        /// If the download fails or the XML does not deserialize, the error goes to
        /// Application_UnhandledException, which logs and shows it; the app does not start.
        /// </summary>
        private void wc_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if(e.Error == null)
            {
                Subdealer.ReorderModel = (OrderHeaderModel)Tools.Serialisation.Deserialize(typeof(OrderHeaderModel), e.Result);
                // A null result returns quietly, so no start screen or loader is created.
                if (Subdealer.ReorderModel == null)
                    return;

                // The order's sender supplies the subdealer ID used for the start screen and
                // loader.
                Subdealer.Data.SubDealerID = Subdealer.ReorderModel.Sender.SubDealerID;
                StartClientDownload();
            }
            else
                throw e.Error;
        }

        /// <summary>
        /// Unzips the thumbnails into Subdealer.Thumbs, keyed by file name without folders. Every
        /// error, such as a duplicate name, is swallowed, and loading stops at that entry.
        /// </summary>
        private void wct_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if(e.Error == null)
            {
                try
                {
                    ZipInputStream zipstream = new ZipInputStream(e.Result);
                    ZipEntry entry = zipstream.GetNextEntry();
                    while (entry != null)
                    {

                        string fName = entry.Name;
                        // Folder parts are dropped, so entries with the same name in different
                        // folders collide on the key.
                        fName = System.IO.Path.GetFileName(fName);

                        // The buffer is sized from the entry header. The loop keeps reading
                        // because Read may return fewer bytes than asked, and it stops early if
                        // the stream runs out.
                        byte[] buffer = new byte[entry.Size];
                        System.IO.Stream imageStream = new MemoryStream();
                        int read = 0;
                        while (read < buffer.Length)
                        {
                            int count = zipstream.Read(buffer, read, buffer.Length - read);
                            if (count <= 0)
                                break;
                            read += count;
                        }

                        // Only the bytes actually read are written.
                        imageStream.Write(buffer, 0, read);

                        Subdealer.Thumbs.Add(fName, imageStream);

                        entry = zipstream.GetNextEntry();
                    }
                }
                catch (Exception) { }
            }
        }
        #endregion
        #region StartScreen

        private void oImage_ImageOpened(object sender, RoutedEventArgs e)
        {
            Image o = (Image)sender;
            // Gives the centered image its native pixel height once the bitmap is loaded.
            o.Height = ((BitmapImage)o.Source).PixelHeight;


        }
        #endregion

        private void loader_Done(object sender, RoutedEventArgs e)
        {
            String s;
            // A non-empty inactive message ends startup here: no bootstrapper runs.
            if(!String.IsNullOrEmpty(Subdealer.InactiveMessage))
            {
                MessageBox.Show(Subdealer.InactiveMessage);

                if (Subdealer.Links.ContainsKey("NotActive"))
                {
                    s = Subdealer.Links["NotActive"];
                    // Navigation happens only in the browser and only with a non-empty "NotActive"
                    // link.
                    if (!Application.Current.IsRunningOutOfBrowser && !String.IsNullOrEmpty(s))
                        HtmlPage.Window.Navigate(new Uri(s), "_self");

                }
                return;

                
            }



            // HostUri is the prefix the bootstrapper puts before each module package path. Empty
            // in the browser, so paths stay relative to the hosting page.
            string HostUri = "";
            if (Application.Current.IsRunningOutOfBrowser)
            {
                HostUri = @"https://deploy.example/client/";
            }

            
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Under a debugger the prefix is cleared even out of browser, so packages load
                // from paths relative to the debug host.
                HostUri = @"";
            }


            BootStrapper bootstrapper = new BootStrapper(Subdealer, HostUri);
            bootstrapper.Run();
        }


        private void Application_Exit(object sender, EventArgs e)
        {
            
            // After an update the cached modules belong to the old version, so they are not saved.
            // Save errors are swallowed so exit is not interrupted.
            if (!ShutDown)
            {
                try
                {
                    FileManager.SaveModuls(SubDealerModel.ModulStreams);
                }
                catch (Exception) { }
            }

        }


        private void Application_UnhandledException(object sender, ApplicationUnhandledExceptionEventArgs e)
        {
            // After an update was installed, errors are neither logged nor shown, but they are
            // still marked handled.
            if (!ShutDown)
            {
                Exception exception = e.ExceptionObject;
                String s = exception.Message;
                s += exception.StackTrace.ToString();

                String MessageSource = "-";
                try
                {
                    // Subdealer or its data may be null this early, so the source falls back to
                    // "-".
                    MessageSource = Subdealer.Data.DealerNumber + "-" + Subdealer.Data.SubDealerNumber;
                }
                catch (Exception) { }

                dorteTro.Tools.ErrorLogger.LogError(MessageSource, s);

                MessageBox.Show(exception.Message);
            }
            // Every unhandled exception is marked handled, so the application keeps running
            // instead of being torn down.
            e.Handled = true;
        }

        }
}
