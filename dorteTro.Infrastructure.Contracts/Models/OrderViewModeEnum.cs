/*
 * Chooses between a wrap-panel and a list-panel order view.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum OrderViewModeEnum
    {
        WrapPanel,
        ListPanel,
    }
}
