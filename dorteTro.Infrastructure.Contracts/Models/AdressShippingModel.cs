using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text.RegularExpressions;
using dorteTro.Infrastructure.Contracts.ServiceContracts;

namespace dorteTro.Infrastructure.Contracts.Models
{
    /// <summary>
    /// Shipping address, the base of the billing address. Its messages come from the Translator
    /// that the program hands in at start.
    /// </summary>
    public class AdressShippingModel : IAdressBase, INotifyPropertyChanged
    {
        /// <summary>
        /// The program's translator, set once the dealer's texts are loaded.
        /// </summary>
        public static ITranslatorService Translator { get; set; }

        public string FirstName { get; set; }
        public string SurName { get; set; }
        public string Street { get; set; }
        public string ZIP { get; set; }
        public string City { get; set; }
        public Country Country { get; set; }
        public bool ShouldValidate { get; set; }
        public List<Country> PossibleCountries { get; set; }

        /// <summary>
        /// The postcode pattern of the address's country; empty, so any postcode matches, when
        /// there is no country or the country has none.
        /// </summary>
        public string ZIPValidation
        {
            get
            {
                if (Country == null || Country.ZIPValidation == null)
                    return "";
                return Country.ZIPValidation;
            }
        }

        /// <summary>
        /// Checks the address's own fields with the rules of AdressBillingModel.Validate and returns
        /// the messages joined by "\n"; nothing while ShouldValidate is false.
        /// </summary>
        public string TotalError()
        {
            List<string> errors = new List<string>();
            if (!ShouldValidate)
            {
                return "";
            }
            if (String.IsNullOrEmpty(FirstName))
                errors.Add(Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.FirstNameMissing", ""));
            if (String.IsNullOrEmpty(SurName))
                errors.Add(Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.SurNameMissing", ""));
            if (String.IsNullOrEmpty(Street))
                errors.Add(Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.StreetMissing", ""));
            if (ZIP == null)
                errors.Add(Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.ZipMissing", ""));
            else if (!Regex.IsMatch(ZIP, ZIPValidation))
                errors.Add(Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.ZipInvalid", ""));
            if (String.IsNullOrEmpty(City))
                errors.Add(Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.CityMissing", ""));
            return String.Join("\n", errors);
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
