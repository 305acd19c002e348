/*
 * Shipping kinds named in lower case. shop is 0, the default value.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum ShippingTypeEnum
    {
        shop,
        home,
        express
    }
}
