/*
 * A node in a product menu tree. Each menu holds its own sub-menus, a separate AllSubMenus
 * collection, its products and a parent link. The constructor creates all three collections empty
 * so callers can add to them at once, while parent stays null until it is set.
 */
using System.ComponentModel;
using System.Windows.Media.Imaging;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Commands;
using System.Windows;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ProductMenuModel: BaseClass
    {
        public ProductMenuModel()
        {
            SubMenus = new ProductMenusModel();
            AllSubMenus = new ProductMenusModel();
            Products = new ProductsModel();
        }


        public int ID { get; set; }
        public string Name { get; set; }
        public bool IsDefault { get; set; }
        public int SortOrder { get; set; }
        public string Description { get; set; }
        public ProductMenusModel SubMenus { get; set; }
        public ProductMenusModel AllSubMenus {get;set;}
        public ProductsModel Products { get; set; }
        public ProductMenuModel parent {get;set;}
        public string ImageSourcePath { get; set; }
        /// <summary>
        /// XmlSerializer skips the bitmap, the command and the template, so they must be rebuilt
        /// after loading. Only ImageSourcePath survives serialization.
        /// </summary>
        [XmlIgnore]
        public BitmapImage ImageSource { get; set; }
    
        [XmlIgnore]
        public DelegateCommand<ProductMenuModel> SelectedCommand { get; set; }
        [XmlIgnore]
        public DataTemplate ChildTemplate { get; set; }
        public string CheapestPrice { get; set; }

    }
}
