/*
 * Loads a subdealer's startup configuration into the shared SubDealerModel and the application's
 * resources, then raises Done. When a network is available, Init downloads the subdealer's zip
 * package asynchronously and keeps it as ConfigStream; whether the app runs out of browser decides
 * which package is fetched. Every loader then reads its file through Resources.GetStream, which
 * falls back to stored copies when there is no package. When offline, or when the download fails,
 * loading still runs on those stored copies. When offline, Done is raised inside Init itself, so
 * handlers must be attached before Init is called.
 */
using System;
using System.Net;
using System.Net.NetworkInformation;
using dorteTro.Infrastructure.Contracts.Models;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Resources;
using System.Xml.Linq;
using dorteTro.Infrastructure.Contracts.Events;
using System.IO;
using dorteTro.Tools;

namespace dorteTro.Base.Tools
{
    /// <summary>
    /// Single-use loader: every successful pass appends to the subdealer's Pickups,
    /// BillingCountries and Links and replaces the merged resource dictionaries.
    /// </summary>
    public class StartLoader
    {
        /// <summary>
        /// Model shared with Resources.GetStream, which reads ConfigStream from it; every loader
        /// writes its results here.
        /// </summary>
        SubDealerModel subdealer;


        /// <summary>
        /// Raised once after all loading has finished, with null event arguments. It is raised on
        /// the download callback when online and synchronously inside Init when offline.
        /// </summary>
        public event RoutedEventHandler Done;

        public StartLoader(SubDealerModel Subdealer)
        {
            subdealer = Subdealer;
        }

        public void Init()
        {
            // Offline start skips the download entirely, so ConfigStream stays as it was and every
            // resource comes from storage.
            if (!NetworkInterface.GetIsNetworkAvailable())
            {
                subdealer.StartedOffline = true;
                LoadValues();
                return;
            }

            WebClient wc = new WebClient();
            wc.Encoding = System.Text.Encoding.UTF8;
            wc.OpenReadCompleted += new OpenReadCompletedEventHandler(wc_OpenReadCompleted);

            Uri uri = null;
            // The SubDealerID used here must already be set on the model; LoadSubDealer later
            // overwrites it with the value from subdealer.xml.
            if (Application.Current.IsRunningOutOfBrowser)
                uri = new Uri("https://deploy.example/starters/" + subdealer.Data.SubDealerID.ToString() + "_offline.zip");
            else
                uri = new Uri("https://deploy.example/starters/" + subdealer.Data.SubDealerID.ToString() + "_online.zip");

            // Returns at once; loading continues in wc_OpenReadCompleted when the response
            // arrives.
            wc.OpenReadAsync(uri);
        }

        /// <summary>
        /// Completion handler for the package download. It runs LoadValues whether or not the
        /// request succeeded.
        /// </summary>
        void wc_OpenReadCompleted(object sender, OpenReadCompletedEventArgs e)
        {
            if(e.Error==null)
            {
                // Wrapping the response as a resource stream lets Application.GetResourceStream
                // pull single entries out of the zip by relative name.
                StreamResourceInfo info = new StreamResourceInfo(e.Result, "");
                subdealer.ConfigStream = info;
            }


            // On a failed request ConfigStream is left unchanged, so GetStream serves whatever
            // copies storage holds.
            LoadValues();
        }

        /// <summary>
        /// Order matters. LoadColors clears the merged dictionaries, so styles must be added after
        /// it or they would be wiped. SaveIconSet runs after every file has been read from the
        /// package.
        /// </summary>
        private void LoadValues()
        {
            LoadColors();
            LoadStyles();
            LoadSubDealer();
            LoadSubDealerSettings();

            LoadPickups();
            LoadBillingCountries();
            SaveIconSet();

            // The translator's static subdealer is set only after all settings are loaded, and
            // before a Translator is created for address shipping.
            dorteTro.Tools.Translator.subdealer = subdealer;
            AdressShippingModel.Translator = new dorteTro.Tools.Translator();

            if (Done != null)
                Done(this, null);

        }

        /// <summary>
        /// Replaces all merged application resources with the colour dictionary.
        /// </summary>
        private void LoadColors(){

            bool debugColor=false;
            // Colour debug mode is only possible in the browser and needs the query string entry
            // modus=colors.
            if(!Application.Current.IsRunningOutOfBrowser && HtmlPage.Document.QueryString!=null)
                debugColor=(HtmlPage.Document.QueryString.ContainsKey("modus") && HtmlPage.Document.QueryString["modus"].Equals("colors"));

            StreamReader sr = dorteTro.Tools.Resources.GetStream(subdealer, "colors.xaml");
            // In debug mode the package stream is discarded. The first run copies colors.xaml to
            // colors_debug.xaml in storage, and later runs keep reading that copy so it can be
            // edited between starts.
            if(debugColor)
            {
                sr.Close();
                if(!FileManager.FileExists("colors_debug.xaml"))
                {
                    FileManager.CopyFile("colors.xaml", "colors_debug.xaml");
                }
                sr = new StreamReader(FileManager.GetFileStream("colors_debug.xaml"));
            }
            string f = sr.ReadToEnd().Trim();
            ResourceDictionary d = System.Windows.Markup.XamlReader.Load(f) as ResourceDictionary;
            // Clearing removes any dictionaries merged earlier, including styles from a previous
            // load.
            Application.Current.Resources.MergedDictionaries.Clear();
            Application.Current.Resources.MergedDictionaries.Add(d);
            sr.Close();
        }

        private void LoadStyles()
        {

            StreamReader sr = dorteTro.Tools.Resources.GetStream(subdealer, "styles.xaml");
            string f = sr.ReadToEnd().Trim();
            ResourceDictionary d = System.Windows.Markup.XamlReader.Load(f) as ResourceDictionary;
            // Added after the colours, so this dictionary is merged alongside them and its lookups
            // can use the colour keys.
            Application.Current.Resources.MergedDictionaries.Add(d);
            sr.Close();
        }

        /// <summary>
        /// Fills identity, contact address, links, country, currency and language from
        /// subdealer.xml.
        /// </summary>
        private void LoadSubDealer()
        {
            StreamReader sr = dorteTro.Tools.Resources.GetStream(subdealer, "subdealer.xml");
            string data = sr.ReadToEnd();
            sr.Close();
            
            // Empty content leaves the model untouched. Missing child values become "" or 0
            // through XMLConversion.
            if (data == "")
            {
                return;
            }

            XElement xml = XElement.Parse(data);

            // The SubDealer, Country, Currency and Language elements must exist. If one is absent,
            // the helper calls that follow receive null and throw.
            XElement mySubDealer = xml.Element("SubDealer");
            subdealer.Data.DealerNumber = XMLConversion.GetStringValueFromNode(mySubDealer, "DealerNumber");
            subdealer.Data.SubDealerNumber = XMLConversion.GetStringValueFromNode(mySubDealer, "Number");
            subdealer.Data.SubDealerID = XMLConversion.GetIntValueFromNode(mySubDealer, "SubDealerID");
            subdealer.Data.Name = XMLConversion.GetStringValueFromNode(mySubDealer, "Name");


            subdealer.Adress.Street = XMLConversion.GetStringValueFromNode(mySubDealer, "ContactStreet");
            subdealer.Adress.ZIP = XMLConversion.GetStringValueFromNode(mySubDealer, "ContactZip");
            subdealer.Adress.City = XMLConversion.GetStringValueFromNode(mySubDealer, "ContactCity");
            subdealer.Adress.Phone = XMLConversion.GetStringValueFromNode(mySubDealer, "ContactPhone");
            subdealer.Adress.Email = XMLConversion.GetStringValueFromNode(mySubDealer, "ContactEmail");

            subdealer.InactiveMessage = XMLConversion.GetStringValueFromNode(mySubDealer, "NotActiveMessage");

            // Links gets three fixed keys; an empty string is stored when a link element is
            // missing.
            subdealer.Links.Add("AGB", XMLConversion.GetStringValueFromNode(mySubDealer, "AGBLink"));
            subdealer.Links.Add("DSB", XMLConversion.GetStringValueFromNode(mySubDealer, "DSBLink"));
            subdealer.Links.Add("NotActive", XMLConversion.GetStringValueFromNode(mySubDealer, "NotActiveLink"));

            XElement country = mySubDealer.Element("Country");
            subdealer.ProgramSettings.CurrentCountry = new Country();

            subdealer.ProgramSettings.CurrentCountry.Name = XMLConversion.GetStringValueFromNode(country, "Name");
            subdealer.ProgramSettings.CurrentCountry.Code = XMLConversion.GetStringValueFromNode(country, "Code");
            // VAT values go through the dot-replacing parser. For example, under a comma-decimal
            // culture "19.5" becomes "19,5" and parses to 19.5.
            subdealer.ProgramSettings.CurrentCountry.VatFull = XMLConversion.GetDecimalValueFromNodeOLD(country, "FullVAT");
            subdealer.ProgramSettings.CurrentCountry.VatHalf = XMLConversion.GetDecimalValueFromNodeOLD(country, "HalfVAT");

            XElement currency = mySubDealer.Element("Currency");
            subdealer.ProgramSettings.CurrentCurrency = new Currency();

            subdealer.ProgramSettings.CurrentCurrency.Code = XMLConversion.GetStringValueFromNode(currency, "Code");
            subdealer.ProgramSettings.CurrentCurrency.Name = XMLConversion.GetStringValueFromNode(currency, "Name");
            subdealer.ProgramSettings.CurrentCurrency.Money = XMLConversion.GetStringValueFromNode(currency, "Money");
            subdealer.ProgramSettings.CurrentCurrency.Symbol = XMLConversion.GetStringValueFromNode(currency, "Symbol");

            XElement language = mySubDealer.Element("Language");
            subdealer.ProgramSettings.CurrentLanguage = new Language();

            subdealer.ProgramSettings.CurrentLanguage.Code = XMLConversion.GetStringValueFromNode(language, "Code");
            subdealer.ProgramSettings.CurrentLanguage.Name = XMLConversion.GetStringValueFromNode(language, "Name");
        }

        private void LoadPickups ()
        {
            StreamReader sr = dorteTro.Tools.Resources.GetStream(subdealer, "pickups.xml");
            string data = sr.ReadToEnd();
            sr.Close();

            if (data == "")
            {
                return;
            }

            XElement element = XElement.Parse(data);

            // Descendants matches Pickup elements at any depth. Each one becomes a new entry
            // appended to the existing list.
            foreach (var option in element.Descendants("Pickup"))
            {
                var p = new Pickup();
                p.PickupID = XMLConversion.GetIntValueFromNode(option, "ID");
                p.FirstName = XMLConversion.GetStringValueFromNode(option, "FirstName");
                p.LastName = XMLConversion.GetStringValueFromNode(option, "LastName");
                p.Company = XMLConversion.GetStringValueFromNode(option, "Company");
                p.Zip = XMLConversion.GetStringValueFromNode(option, "Zip");
                p.City = XMLConversion.GetStringValueFromNode(option, "City");
                p.Email = XMLConversion.GetStringValueFromNode(option, "Email");
                p.Fon = XMLConversion.GetStringValueFromNode(option, "Fon");
                p.Fax = XMLConversion.GetStringValueFromNode(option, "Fax");
                p.Info = XMLConversion.GetStringValueFromNode(option, "Info");
                p.Salutation = XMLConversion.GetStringValueFromNode(option, "Salutation");
                p.Street = XMLConversion.GetStringValueFromNode(option, "Street");

                subdealer.Pickups.Add(p);
            }
        }

        private void LoadBillingCountries()
        {
            StreamReader sr = dorteTro.Tools.Resources.GetStream(subdealer, "BillingCountries.xml");
            string data = sr.ReadToEnd();
            sr.Close();

            if (data == "")
            {
                return;
            }

            XElement element = XElement.Parse(data);

            foreach (var bc in element.Descendants("BillingCountry"))
            {
                int ID = XMLConversion.GetIntValueFromNode(bc, "ID");
                string code = XMLConversion.GetStringValueFromNode(bc, "CountryCode");
                string name = XMLConversion.GetStringValueFromNode(bc, "CountryName");
                string ZipValidation = XMLConversion.GetStringValueFromNode(bc, "ZipValidation");

                // Each BillingCountry element becomes a Country built from its code, name and zip
                // validation text, appended in document order.
                var c = new Country(code, name, ZipValidation);

                subdealer.BillingCountries.Add(c);
            }
        }

        private void LoadSubDealerSettings()
        {
            StreamReader sr = dorteTro.Tools.Resources.GetStream(subdealer, "SUBDEALERSETTINGS.XML");

            string data = sr.ReadToEnd();
            sr.Close();

            if(data=="")
            {
                return;
            }

            XElement element = XElement.Parse(data);

            // Default applied before the loop; it stays in effect when no ShippingCalculation
            // setting is present.
            subdealer.ProgramSettings.ShippingCalulation = ShippingCostCalculationEnum.ByCartWeight;
            foreach (XElement node in element.Elements("SettingValue"))
            {
                string name = node.Element("Name").Value;
                string value = node.Element("Value").Value;
                // Every setting is stored by name as raw text, including ones the switch below
                // ignores. Each element must have both a Name and a Value child.
                subdealer.ProgramSettings.AddValue(name, value);
                switch (name)
                {
                    case "ShippingCalculation":
                        // Parsing ignores case, so "bycartweight" matches. A name that is not in
                        // the enum throws.
                        subdealer.ProgramSettings.ShippingCalulation = (ShippingCostCalculationEnum)Enum.Parse(typeof(ShippingCostCalculationEnum), value, true);
                        break;
                    case "CartConfirmDelete":
                        // Only the exact lowercase text "true" turns a flag on; "True" or "1"
                        // leaves it false.
                        subdealer.ProgramSettings.CartConfirmDelete = (value == "true");
                        break;
                    case "Newsletter":
                        subdealer.ProgramSettings.WithNewsletter = (value == "true");
                        break;
                    case "WithMailOrder":
                        subdealer.ProgramSettings.WithMailOrder = (value == "true");
                        break;
                    case "WithPickups":
                        subdealer.ProgramSettings.WithPickups = (value == "true");
                        break;
                    case "WithVouchers":
                        subdealer.ProgramSettings.WithVouchers = (value == "true");
                        break;
                    case "WithIndex":
                        subdealer.ProgramSettings.WithIndexPrint = (value == "true");
                        break;
                    case "ShippingAddress":
                        subdealer.ProgramSettings.WithDifferentShippingAddress = (value == "true");
                        break;
                    default: break;
                }
            }
            // The default service address is added only when this file had content and the stored
            // ServiceURL value is empty.
            if(subdealer.ProgramSettings.Value("ServiceURL")=="")
                subdealer.ProgramSettings.AddValue("ServiceURL", "https://backoffice.example/shop");
        }

        

        private void SaveIconSet ()
        {
            // Needs the downloaded package. Without one, any icon set already in storage is left
            // as it is.
            if (subdealer.ConfigStream == null)
            {
                return;
            }

            string iconsetZip = "iconset.zip";

            StreamResourceInfo info = Application.GetResourceStream(subdealer.ConfigStream, new Uri(iconsetZip, UriKind.Relative));
            // The stored copy is deleted even when the package has no iconset.zip entry, which
            // then leaves no icon set in storage.
            FileManager.DeleteFile(iconsetZip);

            byte[] b = null;
            int FileSize = 0;

            if (info != null)
            {
                // ReadBytes reads until the whole length has come; the length cast to int limits
                // this to files under 2 GB.
                FileSize = (int)info.Stream.Length;
                b = new BinaryReader(info.Stream).ReadBytes(FileSize);
                info.Stream.Close();

                FileManager.SaveBytes(iconsetZip, b);
            }
        }
    }
}
