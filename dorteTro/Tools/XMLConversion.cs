/*
 * Reads a named child element's text from an XElement, using defaults for missing values. Strings
 * default to ""; numbers default to 0 when the child is missing or its text fails TryParse.
 * Numbers are parsed with the current culture, after the decimal separator is adjusted. The
 * element passed in must not be null.
 */
using System.Xml.Linq;
using System.Globalization;

namespace dorteTro.Tools
{
    public static class XMLConversion
    {
        public static string GetStringValueFromNode(XElement element, string path)
        {
            if (element.Element(path) != null)
            {
                return element.Element(path).Value;
            }
            else
            {
                return "";
            }
        }

        public static int GetIntValueFromNode(XElement element, string path)
        {
            if (element.Element(path) != null)
            {
                string val = element.Element(path).Value;
                int ret = 0;
                int.TryParse(val, out ret);
                return ret;
            }
            else
            {
                return 0;
            }
        }

        public static decimal GetDecimalValueFromNodeOLD(XElement element, string path)
        {
            if (element.Element(path) != null)
            {
                // Only dots are replaced. Under a comma-decimal culture "7.7" becomes "7,7" and
                // parses to 7.7; under a dot culture the text stays unchanged.
                string val = element.Element(path).Value.Replace(".",NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                decimal ret = 0;
                decimal.TryParse(val, out ret);
                return ret;
            }
            else
            {
                return 0;
            }
        }

        public static double GetDoubleValueFromNode(XElement element, string path)
        {
            if (element.Element(path) != null)
            {
                string val = element.Element(path).Value.Replace(".", NumberFormatInfo.CurrentInfo.NumberDecimalSeparator);
                double ret = 0;
                double.TryParse(val, out ret);
                return ret;
            }
            else
            {
                return 0;
            }
        }

        public static decimal GetDecimalValueFromNode(XElement element, string path)
        {
            if (element.Element(path) != null)
            {
                string decSep=NumberFormatInfo.CurrentInfo.NumberDecimalSeparator;
                string val = element.Element(path).Value;
                // Either separator is converted to the current one. For example, "19,5" becomes
                // "19.5" under a dot culture, giving 19.5. Cultures with any other separator get
                // the text unchanged.
                if(decSep==".")
                    val=val.Replace(",", ".");
                else if(decSep==",")
                    val=val.Replace(".", ",");
                decimal ret = 0;
                decimal.TryParse(val, out ret);
                return ret;
            }
            else
            {
                return 0;
            }
        }

    }
}
