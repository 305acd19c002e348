/*
 * Opens a named configuration resource as a text reader. It prefers the entry in the downloaded
 * package, caches its text in storage when possible, and otherwise reads the stored copy.
 */
using System;
using System.IO;
using dorteTro.Infrastructure.Contracts.Models;
using System.Windows.Resources;
using System.Windows;

namespace dorteTro.Tools
{
    public static class Resources
    {
        public static StreamReader GetStream(SubDealerModel subdealer, string ResourceName)
        {
            // Names are upper-cased with a fixed culture, so "colors.xaml" and "COLORS.XAML" name
            // the same zip entry and the same stored file.
            ResourceName = ResourceName.ToUpper(new System.Globalization.CultureInfo("de-DE"));

            if (subdealer.ConfigStream != null)
            {
                StreamResourceInfo stream = Application.GetResourceStream(subdealer.ConfigStream, new Uri(ResourceName, UriKind.Relative));

                StreamReader sr = null;

                if (stream != null)
                {
                    // The stored copy is deleted so the resource from the current package replaces
                    // it; a package without the resource leaves the stored copy to be read below.
                    FileManager.DeleteFile(ResourceName);
                    sr = new StreamReader(stream.Stream, true);
                    // If storage cannot be freed for this size, the package reader is returned
                    // directly and nothing is cached.
                    bool f = FileManager.FreeStorage(sr.BaseStream.Length);
                    if (!f)
                    {
                        return sr;
                    }
                }

                if (FileManager.HasStorage)
                {
                    if (!FileManager.FileExists(ResourceName) && sr != null)
                    {
                        // Saving reads the package stream to its end, so the result then comes
                        // from storage through the final return.
                        FileManager.SaveString(ResourceName, sr.ReadToEnd());
                    }
                }
                else if (sr != null)
                {
                    return sr;
                }
            }

            // Reached with no package, with a package lacking the resource, or after caching.
            return new StreamReader(FileManager.GetMemoryStream(ResourceName));
        }

       
    }
}
