using Microsoft.Practices.Prism.Commands;
using System.Xml.Serialization;

namespace dorteTro.Infrastructure.Contracts.Models
{
    /// <summary>
    /// Common base for serialized models; only Values is written to XML, while the other members
    /// stay in memory only.
    /// </summary>
    public class BaseClass
    {
        private PropertyBag values;					// Propertybag für unterschiedliche Werte
        public BaseClass()
        {
        }

        [XmlElement("Values")]
        public PropertyBag Values
        {
            get
            {
                // Created lazily, so reading Values never returns null unless null was assigned
                // through the setter.
                if (values == null)
                {
                    values = new PropertyBag();
                }
                return values;
            }
            set
            {
                values = value;
            }
        }	 // Zugriff auf Propertybag

        [XmlIgnore]
        public string Value1 { get; set; }			// Platzhalter zur Übertragung von Werten bei Nutzung des Borderless-Frameworks
        [XmlIgnore]
        public string Value2 { get; set; }			// -""-
        [XmlIgnore]
        public string Value3 { get; set; }			// für Flags

        [XmlIgnore]
        public DelegateCommand<string> Command { get; set; }		// Command für die Oberfläche
    }
}
