/*
 * Loads per-language texts and looks them up by key. Assigning subdealer reads that dealer's
 * texts.xml and picks the element named after the current culture's two-letter code in upper case,
 * or DE when it is absent. It fills WordsFound with trimmed, upper-cased TextIDs mapped to decoded
 * translations. Translate normalises its key the same way and returns the translation when
 * present; otherwise it records the key with its fallback in WordsNotFound and returns the
 * fallback.
 */
using System;
using System.Globalization;
using System.Collections.Generic;
using System.Xml.Linq;
using System.Linq;
using System.Windows.Browser;
using dorteTro.Infrastructure.Contracts.Models;
using dorteTro.Infrastructure.Contracts.ServiceContracts;

namespace dorteTro.Tools
{
    public class Translator : ITranslatorService
    {
        public static string Language {get; set;}

        public static SubDealerModel subdealer
        {
            set
            {
                Language = CultureInfo.CurrentCulture.TwoLetterISOLanguageName.ToUpper(new CultureInfo("de-DE"));
                WordsNotFound = new Dictionary<string, string>();

                var stream = Resources.GetStream(value, "texts.xml");

                var txt = stream.ReadToEnd();
                var XML = XDocument.Parse(txt);

                WordsFound = new Dictionary<string, string>();

                // Descendants already filters by the language name, so this takes the first such
                // element anywhere in the document.
                XElement ELanguage = XML.Descendants(Language).FirstOrDefault(e => e.Name == Language);
                if(ELanguage == null)
                  ELanguage = XML.Descendants("DE").FirstOrDefault(e => e.Name == "DE");

                foreach (var v in ELanguage.Descendants("Translation"))
                {
                    var key = XMLConversion.GetStringValueFromNode(v, "TextID").Trim().ToUpper(new CultureInfo("de-DE"));
                    var value0 = System.Windows.Browser.HttpUtility.HtmlDecode(XMLConversion.GetStringValueFromNode(v, "Translated").Trim());
                    value0 = value0.Replace("&apos;", "'");
                    // A TextID that occurs twice makes Add throw, ending the load with only the
                    // entries read so far.
                    WordsFound.Add(key, value0);
                }
                
            }
        }

        public static Dictionary<string, string> WordsNotFound;

        public static Dictionary<string, string> WordsFound;


        public static string Translate(string input, string initialValue = "")
        {
            try
            {
                if (input == null)
                    return "";


                // With no fallback given, the untrimmed input in its original case is returned on
                // a miss.
                if (initialValue == "")
                    initialValue = input;

                input = input.Trim().ToUpper(new CultureInfo("de-DE"));
                if (!WordsFound.ContainsKey(input))
                {
                    if (!WordsNotFound.ContainsKey(input))
                    {
                        WordsNotFound.Add(input, initialValue);
                    }

                    return initialValue;
                }
                return WordsFound[input];
            }
            catch (Exception e)
            {

                // Also reached before any subdealer has been assigned, when the dictionaries are
                // still null.
                return "";
            }


        }


        #region ITranslatorService Members

        public string TranslationHelper(string input, string initialValue = "")
        {
            return Translate(input, initialValue);
        }

        #endregion
    }

}
