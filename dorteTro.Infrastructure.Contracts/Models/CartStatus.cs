/*
 * Cart states. Products is 0, so it is also the default value.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum CartStatus
    {
        Products,
        BillingAdress,
        ShopHome,
        ShippingAdress,
        Shipping,
        Payment,
        Upload
    }
}
