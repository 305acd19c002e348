/*
 * Whether a shipping cost is computed by weight or by dimension.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum ShippingCostEnum
    {
        ByWeight,
        ByDimension
    }
}
