/*
 * Billing address that adds a customer number, email and phone to the shipping address and reports
 * field errors to WPF through IDataErrorInfo. Validate writes its message into one shared error
 * field, and the indexer, Error and TotalError all read that field, so Error reflects the last
 * column checked. TotalError switches validation on, takes the base message and appends the Email
 * and Phone errors.
 */
using System;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.ComponentModel;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class AdressBillingModel : AdressShippingModel, IAdressBase, IDataErrorInfo
    {
        /// <summary>
        /// Pattern used for Email. It is set once in the constructor, and a new Regex is built from
        /// it on every Email check.
        /// </summary>
        private string EmailValidation { get; set; }
        /// <summary>
        /// These hold the regex and match of the last Email or ZIP check; each such check reassigns
        /// them, so they carry nothing between checks.
        /// </summary>
        private Regex r;
        private Match m;
        /// <summary>
        /// Starts empty, so Error returns "" until some column has been validated.
        /// </summary>
        private string error = "";


        public AdressBillingModel()
        {
            // The top-level domain must be 1 to 3 digits or at least 2 letters, such as ".de" or
            // ".shop".
            EmailValidation = @"^[_a-zA-Z0-9-]+(\.[_a-zA-Z0-9-]+)*@[a-zA-Z0-9-]+(\.[a-zA-Z0-9-]+)*\.(([0-9]{1,3})|([a-zA-Z]{2,})|(aero|coop|info|museum|name))$";
        } // Default-Konstruktor

        public int CustomerID { get; set; }								// interne Kundennummer
        public string Email { get; set; }
        public string Phone { get; set; }
		
		public string Error
        {
            get { return error; }
        }
 
		public string TotalError()
        {
            // Validate returns an empty error while ShouldValidate is false; this method sets it
            // and leaves it set, so later indexer queries from bindings report errors too.
            ShouldValidate = true;
            // Email and Phone messages are appended after the base message. Example: if the base
            // returns "" and only Phone is empty, the result is a newline followed by the
            // phone-missing text.
            string errors = base.TotalError();
            Validate("Email");
            if (error.Length > 0)
            {
                errors += ("\n" + error);
                NotifyPropertyChanged("Email");
            }
            Validate("Phone");
            if (error.Length > 0)
            {
                errors += ("\n" + error);
                NotifyPropertyChanged("Phone");
            }
            return errors;
        }
		/// <summary>
		/// Each query revalidates the column and returns the shared error; column names not handled
		/// in Validate give "".
		/// </summary>
		public string this[string columnName]
        {
            get
            {
                Validate(columnName);
                return error;
            }
        }

		
        #region Borderless
        private void Validate(string columnName)
        {
            error = "";
            if (!ShouldValidate)
            {
                return;
            }

            switch (columnName)
            {
                case "Email":
                    if (Email == null)
                    {
                        error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.EmailMissing", "");
                    }
                    else
                    {
                        r = new Regex(EmailValidation);
                        m = r.Match(Email);
                        if (!m.Success)
                        {
                            error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.EmailInvalid", "");
                        }
                    }
                    break;
                case "ZIP":
                    // ZIPValidation is not declared in this class; as with Email, only null is
                    // treated as missing.
                    if (ZIP == null)
                    {
                        error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.ZipMissing", "");
                    }
                    else
                    {
                        r = new Regex(ZIPValidation);
                        m = r.Match(ZIP);
                        if (!m.Success)
                        {
                            error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.ZipInvalid", "");
                        }
                    }
                    break;
                // Name, city, street and phone only need to be non-empty; their content is not
                // checked.
                case "FirstName":
                    if (String.IsNullOrEmpty(FirstName))
                    {
                        error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.FirstNameMissing", "");
                    }
                    break;
                case "SurName":
                    if (String.IsNullOrEmpty(SurName))
                    {
                        error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.SurNameMissing", "");
                    }
                    break;
                case "City":
                    if (String.IsNullOrEmpty(City))
                    {
                        error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.CityMissing", "");
                    }
                    break;
                case "Street":
                    if (String.IsNullOrEmpty(Street))
                    {
                        error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.StreetMissing", "");
                    }
                    break;
                case "Phone":
                    if (String.IsNullOrEmpty(Phone))
                    {
                        error = Translator.TranslationHelper(@"DorteTro.Messages.AdressModel.PhoneMissing", "");
                    }
                    break;
            }
        }
        #endregion
    }
}
