/*
 * VAT classes full, half and none, numbered 2, 1 and 0. none is the default value.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum VatEnum
    {
        full = 2,
        half = 1,
        none = 0,
    }
}
