/*
 * Voucher kinds, a percentage or an absolute amount. Percentage is the default value.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum VoucherTyp
    {
        Percentage,
        Absolut
    }
}
