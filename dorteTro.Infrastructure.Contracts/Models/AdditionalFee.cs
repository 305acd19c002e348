/*
 * Holds one extra charge: its VAT class, name, description, voucher price, and gross amount with
 * its display text.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class AdditionalFee : BaseClass
    {
        public VatEnum VatType { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public decimal VoucherPrice { get; set; }
        public decimal Brutto {get;set;}
        public string BruttoText { get; set; }

    }
}
