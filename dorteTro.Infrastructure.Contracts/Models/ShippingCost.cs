using System;
using System.Xml.Serialization;

namespace dorteTro.Infrastructure.Contracts.Models
{
    // Gibt die einzelnen Versandkosten zurück, wurde zwecks Erweiterung angelegt
    public class ShippingCost : BaseClass
    {
        public String Carrier { get; set; }     // Carrier als Code, wie in der DB
        /// <summary>
        /// Codes follow the database: 1 National, 2 International, 3 Express.
        /// </summary>
        public ShippingCostEnum Type { get; set; }  // wie in der DB : 1 National 2 International 3 Express
        /// <summary>
        /// Weight in kilograms and Dimension in square metres, both optional.
        /// </summary>
        public Double Weight { get; set; }      // optionaler Wert, Gewicht in kg
        public Double Dimension { get; set; }   // optionaler Wert, Fläche in qm
        public decimal Price { get; set; }
        public decimal VoucherPrice { get; set; }// Gutscheinpreis
        public Boolean Express { get; set; } // kann auch in Values abgelegt werden
    }
}
