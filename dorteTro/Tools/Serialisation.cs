/*
 * Converts objects to and from UTF-8 XML text with XmlSerializer, and stores or restores that text
 * by file name through FileManager.
 */
using System;
using System.IO;
using System.Text;
using System.Xml.Serialization;

namespace dorteTro.Tools
{

    public static class Serialisation
    {

        public static string Serialize(object obj)
        {
            
            if (obj == null) throw new ArgumentNullException("obj");
            XmlSerializer ser = new XmlSerializer(obj.GetType());

            MemoryStream ms=new MemoryStream();
            ser.Serialize(ms, obj);

            // GetBuffer can be longer than the written data; the position after writing marks
            // where the XML ends.
            return System.Text.Encoding.UTF8.GetString(ms.GetBuffer(), 0, (int)ms.Position);
        }

        public static object Deserialize(Type type, string serialized)
        {
            if (type == null) throw new ArgumentNullException("type");
            // Null or empty text yields null instead of a serializer error, so an empty stored
            // file restores as null.
            if (string.IsNullOrEmpty(serialized)) return null;

            return Deserialize(type, new MemoryStream(System.Text.Encoding.UTF8.GetBytes(serialized)));
        }

        public static object Deserialize(Type type, Stream ms)
        {
            if (type == null) throw new ArgumentNullException("type");
            XmlSerializer ser = new XmlSerializer(type);

            return ser.Deserialize(ms);
        }

        public static void StoreObject(string filename,object obj)
        {
            string s = Serialize(obj);
            // Any old file is deleted first so the save writes a fresh copy.
            FileManager.DeleteFile(filename);
            FileManager.SaveString(filename,s );
        }

        public static object ReStoreObject(string filename, Type type)
        {
            // The whole file is read as text and then passed to the string overload.
            StreamReader sr = new StreamReader(FileManager.GetFileStream(filename));
            string s = sr.ReadToEnd();
            sr.Close();
            return Deserialize(type,s);
        }



    }

}
