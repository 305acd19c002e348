/*
 * Shows an image given by a URL in Location, keeping a copy in a local cache file and using that
 * copy when it exists. A change of Location derives the source URL and the cache name. CheckImage
 * then shows the cached file, starts a download, queues the control behind a download already
 * under way for the same name, or reuses the stream of a control that finished one. Static
 * collections shared by all instances track names being downloaded, waiting controls and finished
 * downloads; the download callback serves the waiting controls with its stream.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Net;
using System.IO;
using System.Windows.Media.Imaging;
using dorteTro.Tools;
using System.Net.NetworkInformation;
using System.Globalization;

namespace dorteTro.Base
{
    public class OfflineImage : ContentControl
    {
        public Image image = new Image();
        /// <summary>
        /// Cache names of downloads in flight; a name is added before a download starts and removed
        /// when it completes.
        /// </summary>
        private static List<string> LoadingFileNames = new List<string>();

        /// <summary>
        /// Controls waiting on a download, keyed by source URL; the finished download sets its
        /// stream on each and drops the key.
        /// </summary>
        private static Dictionary<string, List<OfflineImage>> ImagesAskingForDownload = new Dictionary<string, List<OfflineImage>>();
        /// <summary>
        /// The first control to finish downloading each source, whose stream later controls with
        /// the same source reuse.
        /// </summary>
        private static Dictionary<string, OfflineImage> ImagesDownloaded = new Dictionary<string, OfflineImage>();
        public static readonly DependencyProperty LocationProperty = DependencyProperty.Register("Location", typeof(string), typeof(OfflineImage), new PropertyMetadata(PropertyHasChanged));
        public string imageName { get; set; }
        public Stream imageStream { get; set; }
        public string Location { get { return (string)GetValue(LocationProperty); } set { SetValue(LocationProperty, value); } }

        private string source;

        public OfflineImage()
        {
            Content = image;
            image.Unloaded += new RoutedEventHandler(image_Unloaded);


        }

        void image_Unloaded(object sender, RoutedEventArgs e)
        {
            // An unloaded control leaves the waiting list so a later download does not update it.
            if (source != null && ImagesAskingForDownload.ContainsKey(source))
                ImagesAskingForDownload[source].Remove(this);


        }

        public static void PropertyHasChanged(DependencyObject obj, DependencyPropertyChangedEventArgs e)
        {
            OfflineImage o = (OfflineImage)obj;
            if (e.OldValue != e.NewValue)
                o.imageStream = null;
            if (e.NewValue != null)
            {

                o.source = e.NewValue.ToString();
                // The storage host's plain http address is rewritten to https before use as the
                // download URL.
                o.source = o.source.Replace(@"http://deploy-storage.example", @"https://deploy-storage.example");
                if (string.IsNullOrEmpty(o.source)) return;
                o.imageName = Path.ChangeExtension(e.NewValue.ToString(), ".cache");
                o.imageName = o.imageName.Replace(@"http://", "");
                o.imageName = o.imageName.Replace(@"https://", "");
                o.imageName = o.imageName.Replace(@"/", "-");
                o.imageName = o.imageName.Replace(@"deploy-storage.example-resources-", "");
                o.CheckImage();
            }
        }

        private void CheckImage()
        {
            if (HasLocalImage())
            {
                // A cached name containing LOGO, upper-cased with German culture rules, is
                // downloaded again whenever a network is available; otherwise the cached file is
                // shown.
                if ((imageName.ToUpper((new CultureInfo("de-DE"))).Contains("LOGO")) & (NetworkInterface.GetIsNetworkAvailable()))
                {

                    if (!LoadingFileNames.Contains(imageName))
                        LoadingFileNames.Add(imageName);
                    DownloadImageToStorage(new Uri(source));

                }
                else
                {
                    SetImage();
                }
            }

            else
            {
                // Another control is already downloading this name, so this one waits for that
                // result.
                if (LoadingFileNames.Contains(imageName))
                {
                    lock (ImagesAskingForDownload)
                    {
                        List<OfflineImage> l = new List<OfflineImage>();
                        if (ImagesAskingForDownload.ContainsKey(source))
                        {
                            l = ImagesAskingForDownload[source];
                            l.Add(this);
                        }
                        else
                        {
                            l.Add(this);
                            ImagesAskingForDownload.Add(source, l);
                        }
                    }
                    return;
                }

                // A finished download of the same source is shared by reusing its stream rather
                // than fetching again.
                if (ImagesDownloaded.ContainsKey(source))
                {
                    OfflineImage Temp = ImagesDownloaded[source];
                    if (Temp.source != null)
                    {
                        this.imageStream = Temp.imageStream;
                        SetImage();
                        return;
                    }
                }

                lock (LoadingFileNames)
                {
                    if (!LoadingFileNames.Contains(imageName))
                        LoadingFileNames.Add(imageName);
                }
                DownloadImageToStorage(new Uri(source));
            }
        }

        public void SetImage()
        {
            BitmapImage B = new BitmapImage();
            // Without a stream, the cached file is read; with neither, the image is left as it
            // was.
            if (imageStream == null)
                GetImageFromStore();
            if (imageStream == null)
                return;
            if (imageStream.Length == 0) return;
            try
            {
                // Rewound because the stream may be shared between controls or already read when
                // it was saved.
                imageStream.Position = 0;
                B.SetSource(imageStream);

            }
            catch (Exception ex)
            {
                try
                {
                    // Unreadable data is discarded and its cache file deleted, so a later
                    // CheckImage downloads it again; the empty bitmap below is still assigned.
                    imageStream = null;
                    FileManager.DeleteFile(imageName);
                }
                catch (Exception ex2)
                {
                }
            }

            image.Source = B;
            image.Stretch = System.Windows.Media.Stretch.Uniform;
        }
        public bool HasLocalImage()
        {
            return FileManager.FileExists(imageName);
        }

        private void DownloadImageToStorage(Uri imageSource)
        {
            WebClient wc = new WebClient();
            wc.OpenReadCompleted += new OpenReadCompletedEventHandler(wc_OpenReadCompleted);
            wc.OpenReadAsync(imageSource);
        }

        void wc_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            // A failed or empty download leaves imageStream unset: SetImage then shows the cache
            // file, if any, and the name is freed and the waiting controls served all the same.
            try
            {
                if (e.Error == null && e.Result.Length > 0)
                {
                    // The response is copied into a MemoryStream, which SetImage can rewind and
                    // measure.
                    byte[] data = new BinaryReader(e.Result).ReadBytes((int)e.Result.Length);
                    e.Result.Close();
                    imageStream = new MemoryStream(data);
                    SaveImageInStorage();
                }
            }
            catch (Exception ex) { }
            // Remove img from downloadque
            SetImage();
            LoadingFileNames.Remove(this.imageName);
            lock (ImagesDownloaded)
            {
                // Only a control holding a stream is recorded, and only the first for each source.
                if (imageStream != null && !ImagesDownloaded.ContainsKey(this.source))
                    ImagesDownloaded.Add(this.source, this);
            }
            // Waiting controls receive this control's stream, possibly null, in which case each
            // falls back to its cache file.
            CheckImagesWaitingForDownload(source, imageStream);

        }


        private static void CheckImagesWaitingForDownload(string source, Stream image)
        {
            if (ImagesAskingForDownload.ContainsKey(source))
            {
                foreach (OfflineImage O in ImagesAskingForDownload[source])
                {
                    O.imageStream = image;
                    O.SetImage();
                }
                ImagesAskingForDownload.Remove(source);
            }

        }

        public void GetImageFromStore()
        {
            if (HasLocalImage())
            {
                imageStream = FileManager.GetMemoryStream(this.imageName);
            }


        }

        private void SaveImageInStorage()
        {
            if (imageStream == null) return;
            if (imageStream.Length == 0) return;
            imageStream.Position = 0;
            // The whole rewound stream is written to the cache file; SetImage rewinds it again
            // before decoding.
            int length = (int)imageStream.Length;
            if (length > 0)
            {
                byte[] data = new byte[length];
                imageStream.Read(data, 0, length);
                FileManager.SaveBytes(imageName, data);
            }


        }

        public static void DownloadAllToStorage()
        {
            // Writes the cache file for any recorded download whose file no longer exists.
            foreach (OfflineImage Img in ImagesDownloaded.Values)
            {
                if (!Img.HasLocalImage())
                    Img.SaveImageInStorage();
            }

        }

    }
}
