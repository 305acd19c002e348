using Microsoft.Practices.Prism.Commands;
using System;
using System.Xml.Serialization;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class InfoModel : BaseClass
    {

        public string Value { get; set; }						// Wert für Liste oder Popup
        public int ID { get; set; }								// Links ID

        public string Header { get; set; }                      // Überschrift 
        public string Text { get; set; }                        // Infotext, wird bei mehreren Infos am Element angehängt
        public string BackgroundImageSource { get; set; }       // Grafik für den Hintergrund 
        public string ImageSource { get; set; }                 // Grafik zum Inhalt
        public string Action { get; set; }						// Aktion beim Betätigen
        public string ActionText { get; set; }					// Text des Button
        /// <summary>
        /// Minus one means no header button is assigned, in which case Action is expected to be
        /// "PRODUCT".
        /// </summary>
        public int TopMenu { get; set; }				// welchem Button im Header zugeordnet; -1: keiner -> Action = "PRODUCT"
        public string Language { get; set; }					// Sprache
        [XmlIgnore]
        public DelegateCommand<InfoModel> ActionCommand { get; set; }	// Command

    }
}
