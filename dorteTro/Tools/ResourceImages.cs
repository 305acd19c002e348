/*
 * Serves named icon bitmaps out of iconset.zip in local storage, the file that StartLoader's
 * SaveIconSet writes from the package. LocalStream opens the zip lazily and keeps it in a static
 * field. GetImage takes the PNG entry with the requested name from that stream, decodes it and
 * memoizes the result. Each property only calls GetImage with its own name.
 */
using System.IO;
using System.Windows.Media.Imaging;
using System.Windows;
using System.Windows.Resources;
using System;
using System.Collections.Generic;

namespace dorteTro.Tools
{
    public class ResourceImages
    {
        /// <summary>
        /// The icon zip stream and decoded images are static, so all instances share one cache for
        /// the app's lifetime.
        /// </summary>
        private static Stream localStream;
        private static Dictionary<string, BitmapImage> LoadedImages = new Dictionary<string, BitmapImage>();
        /// <summary>
        /// Each property asks for the zip entry named exactly like the property plus ".png", so
        /// renaming a property changes which file it loads.
        /// </summary>
        public BitmapImage icon_diashow { get { return GetImage("icon_diashow"); } }
        public BitmapImage icon_lupe { get { return GetImage("icon_lupe"); } }
        public BitmapImage icon_papierkorb { get { return GetImage("icon_papierkorb"); } }
        public BitmapImage icon_schliessen { get { return GetImage("icon_schliessen"); } }
        public BitmapImage icon_vollbild_dunkel { get { return GetImage("icon_vollbild_dunkel"); } }
        public BitmapImage icon_vollbild_hell { get { return GetImage("icon_vollbild_hell"); } }
        public BitmapImage icon_wrappanel { get { return GetImage("icon_wrappanel"); } }
        public BitmapImage icon_zahnrad { get { return GetImage("icon_zahnrad"); } }
        public BitmapImage icon_anfasser_groesseaendern { get { return GetImage("icon_anfasser_groesseaendern"); } }
        public BitmapImage knopf_klein { get { return GetImage("knopf_klein"); } }
        public BitmapImage knopf_klein_gruen { get { return GetImage("knopf_klein_gruen"); } }
        public BitmapImage knopf_klein_gelb { get { return GetImage("knopf_klein_gelb"); } }
        public BitmapImage knopf_klein_rot { get { return GetImage("knopf_klein_rot"); } }
        public BitmapImage knopf_nachlinks { get { return GetImage("knopf_nachlinks"); } }
        public BitmapImage knopf_nachrechts { get { return GetImage("knopf_nachrechts"); } }
        public BitmapImage LargeElementsSubHeader { get { return GetImage("LargeElementsSubHeader"); } }
        public BitmapImage SmallElements { get { return GetImage("SmallElements"); } }
        public BitmapImage Detailliste { get { return GetImage("Detailliste"); } }
        public BitmapImage FileName { get { return GetImage("FileName"); } }
        public BitmapImage Kalender { get { return GetImage("Kalender"); } }
        

        public static Stream LocalStream
        {
            get
            {
                // A null result is not cached, so while iconset.zip is missing every access calls
                // GetStream again, and a zip saved later in the run is found on the next call.
                if (localStream == null)
                {
                    localStream = GetStream();
                }
                return localStream;
            }
        }


        public BitmapImage GetImage(string ImageName)
        {
            if (LocalStream == null)
            {
                // Without a stored icon set every icon is an empty image, and nothing is cached.
                return new BitmapImage();
            }


            // The key is the name exactly as passed, so the same icon asked for with different
            // casing is decoded again and stored under a second key.
            if (LoadedImages.ContainsKey(ImageName))
            {
                return LoadedImages[ImageName];
            }
            

            
            // Each icon is the PNG with the same name inside iconset.zip; a missing entry is
            // cached as an empty image.
            StreamResourceInfo info = Application.GetResourceStream(new StreamResourceInfo(LocalStream, ""), new Uri(ImageName + ".png", UriKind.Relative));
            BitmapImage image = new BitmapImage();
            if (info != null)
                image.SetSource(info.Stream);
            
            // The early return above means Add only ever sees names not yet in the dictionary.
            LoadedImages.Add(ImageName, image);

            return image;
        }





        /// <summary>
        /// Once LocalStream holds a non-null stream it is never refreshed, so a new iconset.zip
        /// saved after the first image request is not read until the app restarts.
        /// </summary>
        public static Stream GetStream()
        {
            return FileManager.FileExists("iconset.zip") ? FileManager.GetMemoryStream("iconset.zip") : null;
        }


    }
}
