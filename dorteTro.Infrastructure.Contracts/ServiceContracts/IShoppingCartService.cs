using System.Windows;
using dorteTro.Infrastructure.Contracts.Models;
using System.ComponentModel.Composition;
using System.ComponentModel;

namespace dorteTro.Infrastructure.Contracts.ServiceContracts
{
  /// <summary>
  /// InheritedExport makes every implementation a MEF export of this contract, so a second
  /// implementation in the catalog makes a single import ambiguous.
  /// </summary>
  [InheritedExport]
  public interface IShoppingCartService
  {

    OrderPositionModel AddPosition(OrderHeaderModel order, ProductModel product, int Amount = 1);
    OrderPositionModel AddPosition(OrderHeaderModel order, OrderImageContainer product);


    /// <summary>
    /// There might be several ProductImage's with same parameters attached to our ProductModel
    /// However, since an user want's to compare several product designs on our catalog, adding
    /// multiple designs or images of our product's should not lead to a increase of the products
    /// amount. Hence we provide a separate methods to get us going therefore.
    /// </summary>
    /// <param name="order"></param>
    /// <param name="product"></param>
    /// <returns></returns>
    OrderPositionModel AddPositions(OrderHeaderModel order, OrderImageContainer product);

    /// <summary>
    /// difference is signed and relative to the current amount, not a new absolute amount.
    /// </summary>
    void ChangeAmountPerPiece(OrderHeaderModel OrderHeader, OrderPositionModel product, int difference);
    void ChangeAmountImage(OrderHeaderModel OrderHeader, ProductImage image, int difference);
    void AddVoucher(OrderHeaderModel OrderHeader);

    void DeletePosition(OrderHeaderModel OrderHeader, OrderPositionModel position);
    void Recalc(OrderHeaderModel order);
    void RecalcProducts(OrderHeaderModel order);
    /// <summary>
    /// This method validates if the current shopping cart model fulfills the the requirements
    /// of a valid order. "Valid" means in our context having positions at all, which origin need to be
    /// of type ProductModel or OrderImageContainer in sum not lower than 30, having all fields in the
    /// adress field filled, having a payment methode set and so forth.
    /// Considering an existing and fully filled adress field we can asume the adress field to be
    /// not empty. Especially it's saying, that when the adress field is filled and containing some
    /// error, following our basic rule of displaying the most canonically recent <see cref="ShoppingCartModel.Status"/>
    /// that value has to be set to ERRONOUS adress. This presents the user information about which
    /// steps to proceed to submit his order.
    /// </summary>
    /// <param name="order"></param>
    /// <param name="statusfrom"></param>
    /// <param name="statusto"></param>
    /// <returns></returns>
    CartStatus ValidateOrder(OrderHeaderModel order, CartStatus statusfrom, CartStatus statusto);

    void DeleteImage(OrderHeaderModel OrderHeader, ProductImage image);
    void SendOrder(OrderHeaderModel model);
    void UpdateOrderShippingTypes(OrderModel order);
    void CalculateImageQuality(ProductModel product, ProductImage Image);
    /// <summary>
    /// This event handler is part of the contract, so callers can attach the service to an order's
    /// PropertyChanged event themselves.
    /// </summary>
    void order_PropertyChanged(object sender, PropertyChangedEventArgs e);
  }
}
