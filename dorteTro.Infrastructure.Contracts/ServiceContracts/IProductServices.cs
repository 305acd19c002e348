using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Windows;
using dorteTro.Infrastructure.Contracts.Models;
using dorteTro.Infrastructure.Contracts.Resources;
using System.Collections.ObjectModel;

namespace dorteTro.Infrastructure.Contracts.ServiceContracts
{
  /// <summary>
  /// InheritedExport makes every implementing class a MEF export under this contract, so the
  /// implementation needs no Export attribute of its own, and a second implementation in the
  /// catalog makes a single import ambiguous.
  /// </summary>
  [InheritedExport]
  public interface IProductServices
  {
    /// <summary>
    /// These use RoutedEventHandler, so subscribers receive RoutedEventArgs even though the events
    /// come from a service rather than a visual element.
    /// </summary>
    event RoutedEventHandler ProductsLoaded;
    event RoutedEventHandler MenusLoaded;

    /// <summary>
    /// GetTopMenus returns a ProductMenusModel, which represents a list of all top menus in our products.cms
    /// </summary>
    /// <returns></returns>
    ProductMenusModel GetTopMenus();
    ProductMenusModel GetTopCategories();
    ProductMenusModel GetMainCategories(ProductMenuModel topcategory);

    List<TranslatedIDItem> GetOptions(ProductMenuModel SelectedMainCategory);
    /// <summary>
    /// OnlyFirst is a flag on the same query, so a caller that wants just the first format and one
    /// that wants all of them share this member.
    /// </summary>
    ProductsModel GetProductsFormats(ProductMenuModel SelectedMainCategory, string Option1, bool OnlyFirst);
    /// <summary>
    /// This method returns all top menus of a given menu. Assume our cms
    /// contains two menus definitions called mug and t_shirt and the cm
    /// represents a fitting submenu. Calling this method on the submenu 
    /// model will lead to a returning of a ProductMenusModel having two
    /// instances of type ProductMenuModel which represent the two menu definitions.
    /// </summary>
    /// <param name="menu"></param>
    /// <returns></returns>
    ProductMenusModel GetMainMenus(ProductMenuModel menu);


    /// <summary>
    /// This method returns a list of submenus of a given menu.
    /// </summary>
    /// <param name="menu"></param>
    /// <returns></returns>
    ProductMenusModel GetSubMenus(ProductMenuModel menu);

    ProductsModel GetProducts(ProductMenuModel menu);
    ProductsModel GetProductsByStringList(ObservableCollection<string> observableCollection);
    ProductsModel GetProductsWithSameDesigner(ProductModel product);
    ProductModel GetProductByID(string ID);
    /// <summary>
    /// The productID names the product to start from, and the property arguments give the values
    /// the returned product should have instead.
    /// </summary>
    ProductModel GetProductWithOtherProperty1(string productID, string property1);
    ProductModel GetProductWithOtherProperty1And2(string productID, string property1, string property2);
    ProductModel GetProductWithDifferentSize(string p, string parameter);
    void SaveImagesToStorage(string parameter);
    /// <summary>
    /// ReadProducts returns nothing; callers learn when loading is done through ProductsLoaded and
    /// MenusLoaded rather than from the call itself.
    /// </summary>
    void ReadProducts();
  }
}
