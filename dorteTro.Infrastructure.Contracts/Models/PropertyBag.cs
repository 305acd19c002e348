/*
 * String-keyed dictionary of loosely typed values with upsert writers and typed readers. Every
 * reader goes through GetString, so missing keys and null values read as "", false or 0.
 */
using System;

namespace dorteTro.Infrastructure.Contracts.Models {
    public class PropertyBag : SerializableDictionary<string, object> {

        /// <summary>
        /// Overwrites an existing key instead of adding it a second time; SaveObject does the same
        /// for any object.
        /// </summary>
        public void SaveString(string key, string value) {

            if (this.ContainsKey(key))
            {
                this[key] = value;
            }
            else
            {
                this.Add(key, value);
            }
        }

        public void SaveObject(string key, Object value)
        {
            if (this.ContainsKey(key))
            {
                this[key] = value;
            }
            else
            {
                this.Add(key, value);
            }
        }

        public string GetString(string key) {
            if (this.ContainsKey(key)) {
				if(this[key] == null) {
					return "";
				}
                // The value is lower-cased on every read, so GetString cannot return the original
                // casing; this is also why GetBool accepts "True" or "TRUE".
                return this[key].ToString().ToLower();
            }
            else {
                return "";    
            }
        }

        public bool GetBool(string key) {
            return this.GetString(key) == "true";
        }


        /// <summary>
        /// Missing, null or unparsable values give 0, because TryParse leaves result at zero on
        /// failure.
        /// </summary>
        public decimal GetDecimal(string key) {
			decimal result = 0m;
			decimal.TryParse(this.GetString(key), out result);
			return result;
           
        }

		/// <summary>
		/// Example: "12.0" fails the integer parse and returns 0, not 12.
		/// </summary>
		public int GetInt(string key) {
			int result = 0;
			Int32.TryParse(this.GetString(key), out result);
			return result;
           
        }
    }
}
