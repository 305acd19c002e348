using System.Xml.Serialization;

namespace dorteTro.Infrastructure.Contracts.Models
{
    /// <summary>
    /// One shipping class: Maximum is the top of the weight range and Price is fixed regardless of
    /// order value.
    /// </summary>
    public class Carrier : BaseClass
    {

        public int CarrierID { get; set; }          // ID aus der Datenbank
        public decimal Maximum { get; set; }        // Gewichtsbereich der Versandklasse
        public CarrierTypeEnum Type { get; set; }   // Land, Land+Express, Ausland, Ausland+Express
        public decimal Price { get; set; }          // Preis unabhängig vom Wert, auch bei Expres
        public int ProductionPlaceID { get; set; }  // ProductionPlaces .. FR oder CH
        /// <summary>
        /// Display text already includes the price, so it must be rebuilt whenever Price changes.
        /// </summary>
        public string CarrierText { get; set; }     // Bezeichnung im Drop-Down inkl Preis
        public string TargetCountryCode { get; set; } // Zielland
        public string TargetCountryName { get; set; } // ausgeschrieben
    }
}
