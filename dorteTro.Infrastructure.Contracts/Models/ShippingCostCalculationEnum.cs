/*
 * Ways to combine shipping costs. MaximumShippingCost is 0, the default value.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum ShippingCostCalculationEnum
    {
        MaximumShippingCost,
        TotalShippingCost,
        TotalDimensionsPlusMaximumWeight,
        ByCartWeight
    }
}
