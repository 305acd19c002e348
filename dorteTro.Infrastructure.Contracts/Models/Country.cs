/*
 * Describes a country by code and name, with an optional ZIP validation string and full and half
 * VAT rates. No constructor sets the two rates, so they stay zero until assigned. The
 * three-argument constructor is the only one that fills ZIPValidation.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class Country
    {
        public Country()
        {
        }
        public Country(string code, string name)
        {
            Code = code;
            Name = name;

        }
        public Country(string code, string name,string validation)
        {
            Code = code;
            Name = name;
            ZIPValidation = validation; 

        }
        public string Code { get; set; }
        public string Name { get; set; }
        public decimal VatFull { get; set; }
        public decimal VatHalf { get; set; }
        public string ZIPValidation { get; set; }

    }
}
