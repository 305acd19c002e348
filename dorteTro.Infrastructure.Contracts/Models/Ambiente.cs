/*
 * Describes an ambiente with a name, description, image, maximum height and width in millimetres
 * and an area rectangle.
 */
using System.Windows;
using System.Windows.Controls;
using System.Xml.Serialization;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class Ambiente : BaseClass
    {
        /// <summary>
        /// Hides BaseClass.Values with its own eagerly created bag, so code holding a BaseClass
        /// reference reads a different bag.
        /// </summary>
        public PropertyBag Values
        {
            get { return values; }
        }

        private PropertyBag values = new PropertyBag();

        public string Name { get; set; }
        public string Description { get; set; }
        public string Image { get; set; }
        public int MaximumHeightInMM { get; set; }
        public int MaximumWidthInMM { get; set; }
        public Rect Area { get; set; }
    }
}
