/*
 * Address members an implementing class must expose: street, ZIP, city and a Country.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public interface IAdressBase
    {


        string Street { get; set; }
        string ZIP { get; set; }
        string City { get; set; }
        Country Country { get; set; }

    }
}
