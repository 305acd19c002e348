/*
 * An observable list of menus that raises change events when items are added or removed.
 */
using System.Collections.ObjectModel;
using System.Xml.Serialization; 

namespace dorteTro.Infrastructure.Contracts.Models
{
   public class ProductMenusModel : ObservableCollection<ProductMenuModel> 
   { 
   }
}
