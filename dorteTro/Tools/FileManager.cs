/*
 * Wraps the application's isolated storage with upper-cased file names, a process-wide busy flag
 * and silent fallbacks when storage is unavailable. File operations take the flag with Lock,
 * upper-case the name with the German culture and check HasStorage, then release the flag with
 * UnLock before returning. Methods that run while the flag is already set use the WithOutLock
 * helpers, because Lock is not reentrant and a second call would sit out all its polls. Settings
 * go through the application settings dictionary instead of files.
 */
using System;
using System.Linq;
using System.IO;
using System.IO.IsolatedStorage;
using System.Collections.Generic;
using System.Xml.Serialization;
using System.Globalization;
using System.Threading;

namespace dorteTro.Tools
{
    public static class FileManager
    {
        /// <summary>
        /// Null when isolated storage is disabled; HasStorage creates it later if storage has
        /// become enabled by then.
        /// </summary>
        private static IsolatedStorageFile fso = IsolatedStorageFile.IsEnabled ? IsolatedStorageFile.GetUserStoreForApplication() : null;
        /// <summary>
        /// 0 means free and 1 means taken; it is changed only through Interlocked, so all threads
        /// see one value.
        /// </summary>
        private static int IsLocked = 0;
        
        public static void Lock()
        {
            // Counts failed polls; the loop gives up after the eleventh 200 ms sleep, so a caller
            // waits at most about 2.2 seconds.
            int tr = 0;
            // The check and the set are one atomic step, so only one thread at a time takes the
            // flag; after the last poll the flag is left set and taken anyway.
            while (Interlocked.CompareExchange(ref IsLocked, 1, 0) != 0)
            {
                Thread.Sleep(200);
                tr++;
                if (tr > 10)
                    break;

            }
        }

        public static void UnLock()
        {
            // Clears the flag whichever thread set it, so each Lock has to be paired with exactly
            // one UnLock.
            Interlocked.Exchange(ref IsLocked, 0);
        }

        /// <summary>
        /// True only when storage is enabled and the store has a non-zero quota; the file methods
        /// check it before using fso, which may be null.
        /// </summary>
        public static Boolean HasStorage
        {
            get
            {
                if (!IsolatedStorageFile.IsEnabled)
                    return false;

                if (fso == null)
                    fso = IsolatedStorageFile.GetUserStoreForApplication();

                if (fso.Quota > 0)
                    return true;
                else
                    return false;
            }
        }

        public static long Quota() {
          return fso.Quota;
        }

        /// <summary>
        /// Keeps a 20000-byte margin: for a length of 5000 it returns true only when more than
        /// 25000 bytes are free.
        /// </summary>
        public static Boolean FreeStorage(long length)
        {
          if(FreeSpace > length + 20000) {
            return true;
          }

          return false;
        }

        public static long FreeSpace
        {
            get
            {
                if (!HasStorage)
                    return 0;

                return fso.AvailableFreeSpace;
            }
        }

        public static void SaveSetting(string Setting, string value)
        {
            if (!HasStorage)
                return;

            try
            {
                // Adds a new key or overwrites the existing value; Save then writes the dictionary
                // to the store, and any failure is dropped.
                if (!IsolatedStorageSettings.ApplicationSettings.Contains(Setting))
                {
                    IsolatedStorageSettings.ApplicationSettings.Add(Setting, value);
                }
                else
                {
                    IsolatedStorageSettings.ApplicationSettings[Setting] = value;
                }
                IsolatedStorageSettings.ApplicationSettings.Save();
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Returns the stored value as text, or an empty string when storage is off, the key is
        /// missing or reading fails.
        /// </summary>
        public static String RestoreSetting(String Setting)
        {
            if (!HasStorage)
                return "";

            try
            {
                if (IsolatedStorageSettings.ApplicationSettings.Contains(Setting))
                    return IsolatedStorageSettings.ApplicationSettings[Setting].ToString();
                else
                    return "";
            }
            catch (Exception e)
            {
                return "";
            }
        }

        public static void CopyFile(string Source, string Target)
        {
            if (!HasStorage)
                return;

            // Deleted before Lock because DeleteFile takes the flag itself; if Source is missing,
            // Target is still gone afterwards.
            DeleteFile(Target);
            Lock();
            // Names are upper-cased with the German culture like every other name here, so
            // "logo.png" and "LOGO.PNG" reach the same stored file.
            Source = Source.ToUpper(new CultureInfo("de-DE"));
            Target = Target.ToUpper(new CultureInfo("de-DE"));

            if (fso.FileExists(Source))
                fso.CopyFile(Source, Target);

            UnLock();
        }

        public static void DeleteFile(string FileName)
        {
            Lock();
            FileName = FileName.ToUpper(new CultureInfo("de-DE"));

            // HasStorage is checked after Lock, so the early return has to UnLock first or the
            // flag stays set.
            if (!HasStorage)
            {
                UnLock();
                return;
            }


            if (fso.FileExists(FileName))
            {
                try
                {
                    // A failing delete is ignored; the file then stays, and later saves to that
                    // name are skipped.
                    fso.DeleteFile(FileName);
                }
                catch (Exception e)
                {

                }
            }

            UnLock();
        }

        /// <summary>
        /// Runs with the flag already held and uses the name as given, so callers pass names
        /// exactly as stored.
        /// </summary>
        private static void DeleteFileWithNoLock(string FileName)
        {
            if (!HasStorage)
                return;


            if (fso.FileExists(FileName))
            {
                try
                {
                    fso.DeleteFile(FileName);
                }
                catch (Exception e)
                {

                }
            }

        }

        public static void SaveBytes(string FileName, Byte[] buffer)
        {
            Lock();

            if (!HasStorage)
            {
                UnLock();
                return;
            }


            FileName = FileName.ToUpper(new CultureInfo("de-DE"));
            // Too little free space skips the write silently.
            if (FreeStorage(buffer.Length))
            {
                // An existing file is never overwritten and an empty buffer creates no file, so
                // replacing content needs a delete first, as CopyFile does.
                if (!fso.FileExists(FileName))
                {
                    if (buffer.Length > 0)
                    {
                        IsolatedStorageFileStream fs = fso.OpenFile(FileName, FileMode.Create, FileAccess.ReadWrite);
                        fs.Write(buffer, 0, buffer.Length);
                        fs.Close();
                    }
                }
            }

            UnLock();
        }

        /// <summary>
        /// Same write rules as SaveBytes, for callers that already hold the flag; exceptions are
        /// swallowed, so a failed write leaves no trace.
        /// </summary>
        private static void SaveBytesWithOutLock(string FileName, Byte[] buffer)
        {
            try
            {
                if (!HasStorage)
                    return;


                FileName = FileName.ToUpper(new CultureInfo("de-DE"));
                if (FreeStorage(buffer.Length))
                {
                    if (!fso.FileExists(FileName))
                    {
                        if (buffer.Length > 0)
                        {
                            
                            IsolatedStorageFileStream fs = fso.OpenFile(FileName, FileMode.Create, FileAccess.ReadWrite);
                            fs.Write(buffer, 0, buffer.Length);
                            fs.Close();
                        }
                    }
                }
            }
            catch (Exception e)
            {

            }
        }

        /// <summary>
        /// Does not upper-case; callers pass a name they have already upper-cased.
        /// </summary>
        private static Boolean FileExistsWithOutLock(string FileName)
        {
            if (!HasStorage)
                return false;

            return fso.FileExists(FileName);
        }

        /// <summary>
        /// Upper-cases the name like the save and read methods, so it finds what they stored.
        /// </summary>
        public static Boolean FileExists(string FileName)
        {
            Lock();
            FileName = FileName.ToUpper(new CultureInfo("de-DE"));

            if (!HasStorage)
            {
                UnLock();
                return false;
            }

            Boolean e = fso.FileExists(FileName);

            UnLock();
            return e;
        }

        public static MemoryStream GetMemoryStream(string FileName)
        {
            Lock();
            FileName = FileName.ToUpper(new CultureInfo("de-DE"));
            if (!HasStorage)
            {
                UnLock();
                return new MemoryStream();
            }

            MemoryStream ms = new MemoryStream();
            if (FileExistsWithOutLock(FileName))
            {
                Stream inputStream = fso.OpenFile(FileName, FileMode.Open, FileAccess.Read);
                // The whole file is copied into memory and the storage stream closed, so the
                // returned stream stays usable after the flag is released; a missing file gives an
                // empty stream.
                byte[] content = new BinaryReader(inputStream).ReadBytes((int)inputStream.Length);
                ms = new MemoryStream(content);
                ms.Position = 0;
                inputStream.Close();
            }

            UnLock();
            return ms;
        }

        public static void DeleteAllImages()
        {
            Lock();

            if (!HasStorage)
            {
                UnLock();
                return;
            }

            var F2Delete = new List<string>();
            // Names are collected before any delete, and DeleteFileWithNoLock is used because this
            // method already holds the flag.
            string[] FileList = fso.GetFileNames();
            foreach (var t in FileList)
            {
                if (IsImageFile(t))
                {
                    F2Delete.Add(t);
                }
            }
            foreach (var t in F2Delete)
            {
                DeleteFileWithNoLock(t);
            }


            UnLock();
        }



        public static Stream GetFileStreamForSaving(string FileName)
        {
            // DeleteFile runs before Lock because it takes the flag itself.
            FileName = FileName.ToUpper(new CultureInfo("de-DE"));
            if (!HasStorage)
            {
                // Without storage the caller gets a MemoryStream, so its writes are kept only in
                // memory.
                return new MemoryStream();
            }
            DeleteFile(FileName);
            Lock();
            Stream Savingstream = null;
            // If the delete failed, the file still exists and null is returned; otherwise the
            // caller owns the open stream and must close it to release the file.
            if (!FileExistsWithOutLock(FileName))
            {
                Savingstream =fso.CreateFile(FileName);
                    
            }

            UnLock();
            return Savingstream;
        }

        public static Stream GetFileStream(string FileName)
        {
            Lock();

            FileName = FileName.ToUpper(new CultureInfo("de-DE"));
            if (!HasStorage)
            {
                UnLock();
                return new MemoryStream();
            }

            Stream isf = null;

            // Returns null when the file is missing; the read stream stays open after the flag is
            // released and is the caller's to close.
            if (FileExistsWithOutLock(FileName))
            {
                isf = fso.OpenFile(FileName, FileMode.Open, FileAccess.Read);
            }


            UnLock();
            return isf;
        }






        public static void SaveString(string filename, string xml)
        {
            Lock();
            if (!HasStorage)
            {
                UnLock();
                return;
            }

            // Encoded as UTF-8; like SaveBytes, an existing file of that name is left unchanged.
            Byte[] buffer = System.Text.Encoding.UTF8.GetBytes(xml);

            SaveBytesWithOutLock(filename, buffer);

            UnLock();
        }

        /// <summary>
        /// Each key is saved under its file name: any query part after "?" and any folders before
        /// the name are cut off. Each stream is closed and the dictionary is emptied afterwards.
        /// </summary>
        public static void SaveModuls(Dictionary<string, MemoryStream> ModulStreams)
        {
            Lock();
            if (!HasStorage)
            {
                UnLock();
                return;
            }

            foreach (string fn in ModulStreams.Keys)
            {
                MemoryStream ms = ModulStreams[fn];
                // For example the key "mods/menu.xml?x=1" becomes "menu.xml", which
                // SaveBytesWithOutLock then upper-cases.
                string fname = Path.GetFileName(fn.Split("?".ToCharArray())[0]);
                SaveStreamWithOutLock(fname, ms);

            }
            ModulStreams.Clear();
            UnLock();
        }

        public static Boolean IncreaseQuota() {
          Lock();

          if(!HasStorage) {
            UnLock();
            return false;
          }

          // Asks for 3000 MB on top of the current quota, e.g. 1 MB now requests 3001 MB; the call
          // only succeeds from a user-initiated event, and false tells that it was refused.
          long size = 3000;

          bool increased = fso.IncreaseQuotaTo(size *1024*1024 + fso.Quota );
          UnLock();
          return increased;
        }

        public static void SaveStream(string FileName, Stream stream)
        {
            Lock();
            if (!HasStorage)
            {
                UnLock();
                return;
            }

            // ReadBytes reads from the stream's current position, so a stream not at 0 saves fewer
            // than Length bytes; disposing the reader closes the stream as well.
            using (BinaryReader br = new BinaryReader(stream))
            {
                SaveBytesWithOutLock(FileName, br.ReadBytes((int)stream.Length));
            }
            stream.Close();
            UnLock();
        }

        private static void SaveStreamWithOutLock(string FileName, Stream stream)
        {
            if (!HasStorage)
            {
                return;
            }
            using (BinaryReader br = new BinaryReader(stream))
            {
                SaveBytesWithOutLock(FileName, br.ReadBytes((int)stream.Length));
            }
            stream.Close();
        }

        public static IEnumerable<string> GetImagesFiles()
        {
            Lock();
            var ImageFiles = new List<string>();

            if (!HasStorage)
            {
                UnLock();
                return ImageFiles;
            }


            // Names come back as stored, which for files written here are upper-case.
            string[] FileList = fso.GetFileNames("*.*");
            foreach (var t in FileList)
            {
                if (IsImageFile(t))
                {
                    ImageFiles.Add(t);
                }
            }


            UnLock();
            return ImageFiles;
        }


        /// <summary>
        /// Filled once on first use; entries are upper-case because the extension is upper-cased
        /// before the lookup.
        /// </summary>
        private static List<string> FileExtensions = new List<string>();
        private static Boolean IsImageFile(string FileName)
        {
            if (FileExtensions.Count == 0)
            {
                FileExtensions.Add(".GIF");
                FileExtensions.Add(".TIF");
                FileExtensions.Add(".TGA");
                FileExtensions.Add(".BMP");
                FileExtensions.Add(".JPEG");
                FileExtensions.Add(".PNG");
                FileExtensions.Add(".PSD");
                FileExtensions.Add(".JPG");
            }

            var extension = Path.GetExtension(FileName);
            // For example "photo.Jpeg" gives ".Jpeg", upper-cased to ".JPEG", which matches; a
            // name without an extension gives "" and no match.
            return FileExtensions.Contains(extension.ToUpper(new CultureInfo("de-DE")));
        }
    }
}
