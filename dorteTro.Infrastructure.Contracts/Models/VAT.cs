/*
 * Holds one VAT line: its class, rate, net, tax and gross amounts, each with a text form. Nothing
 * here computes or checks the amounts, so they stay zero until set.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class VAT

    {
        public VatEnum VatType { get; set; }
        public decimal Rate { get; set; }
        public decimal Netto { get; set; }
        public decimal VATAmount { get; set; }
        public decimal Brutto { get; set; }
        public string NettoText { get; set; }
        public string VATText { get; set; }
        public string VATAmountText { get; set; }
        public string BruttoText { get; set; }
    }
}
