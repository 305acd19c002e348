/*
 * Carries application-wide settings: current country, currency and language, feature switches, the
 * shipping cost mode, and a private string dictionary read through Value and written through
 * AddValue. The constructor creates the dictionary and ShippingCountries, so neither is null on a
 * new object.
 */
using System.Xml.Serialization; 
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ProgramSettingsModel
    {
        public ProgramSettingsModel()
        {
            ShippingCountries = new ObservableCollection<string>();
            values = new Dictionary<string, string>();
        }
        /// <summary>
        /// Private, so XmlSerializer skips it, and entries added through AddValue are not part of
        /// serialized settings.
        /// </summary>
        Dictionary<string,string> values { get; set; }
        public string AppName { get; set; }
      
        public Country CurrentCountry { get; set; }
        public Currency CurrentCurrency { get; set; }
        public Language CurrentLanguage { get; set; }
        public bool IsUploading { get; set; }
        public ObservableCollection<string> ShippingCountries { get; set; }
        public bool WithVouchers { get; set; }
        public bool WithNewsletter { get; set; }
        public bool WithIndexPrint { get; set; }
        public bool WithPickups { get; set; }
        public bool WithDifferentShippingAddress { get; set; }
        public bool WithMailOrder { get; set; }
        public bool RunsInDebugMode {get;set;}
        public ShippingCostCalculationEnum ShippingCalulation { get; set; }
        public bool CartConfirmDelete { get; set; }
        /// <summary>
        /// Returns an empty string for a missing key, so callers cannot tell an absent key from one
        /// stored as empty. A null key throws ArgumentNullException.
        /// </summary>
        public string Value(string key)
        {
            if (values.ContainsKey(key))
            {
                return values[key];
            }
            return "";
        }
        /// <summary>
        /// Overwrites an existing key, where a plain Dictionary.Add would throw on a duplicate.
        /// </summary>
        public void AddValue(string Name,string Value)
        {
            if (values.ContainsKey(Name))
            {
                values[Name] = Value;
                return;
            }
            values.Add(Name, Value);
        }
    }
}
