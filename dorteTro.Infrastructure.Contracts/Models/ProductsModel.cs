/*
 * A product list that XmlSerializer writes under a Products root element.
 */
using System.Collections.Generic;
using System.Xml.Serialization; 
namespace dorteTro.Infrastructure.Contracts.Models
{
   [XmlRoot("Products")] 
    public class ProductsModel : List<ProductModel>
    {
        
    }
}
