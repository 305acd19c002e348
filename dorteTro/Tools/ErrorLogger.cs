/*
 * Records an error in two independent steps: it writes area and message to a local file named by
 * the current time, then posts the message alone to a remote endpoint. Each step swallows its own
 * failures, so one failing does not stop the other.
 */
using System;
using System.IO;
using System.Net;
using System.Text;


namespace dorteTro.Tools
{
    public static class ErrorLogger
    {
        public static void LogError(string sArea, string sMessage)
        {
            //try local file
            try
            {
                // Day-first timestamp to the second, so two errors logged within one second get
                // the same file name.
                using (Stream stream = FileManager.GetFileStreamForSaving(string.Format("errorlog_{0}.txt", DateTime.Now.ToString("ddMMyyyyHHmmss"))))
                {
                    using (StreamWriter sw = new StreamWriter(stream))
                    {
                        sw.Write(sArea + ": " + sMessage);
                    }
                }
            }
            catch
            {
            }
            //upload
            try
            {
                Uri uri = new Uri("https://errorlog.example/shop/logerror");
                WebClient wc = new WebClient();
                wc.Encoding = Encoding.UTF8;
                // Fire-and-forget: the call returns at once, and completion or failure of the
                // upload is never observed.
                wc.UploadStringAsync(uri, "POST", sMessage);
            }
            catch
            {
            }
        }
    }
}
