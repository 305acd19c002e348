/*
 * Four carrier kinds, numbered from 1, so the default value 0 matches none of them.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum CarrierTypeEnum
    {
        NormalWeight = 1,
        NormalDimension = 2,
        ExpressWeight = 3,
        ExpressDimension = 4
    }
}
