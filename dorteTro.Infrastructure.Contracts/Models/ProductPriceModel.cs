/*
 * One price tier: ProductPricesModel uses it for amounts at or above MinAmount, next to a regular
 * price. The two-argument constructor copies price into RegularPrice, so both match until one
 * changes. The parameterless constructor leaves all numbers zero and PriceText null.
 */
using System.Xml.Serialization; 
    
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ProductPriceModel: BaseClass
    {
        public ProductPriceModel()
        {
        }
        public ProductPriceModel(int minamount,decimal price)
        {
            this.MinAmount = minamount;
            this.Price = price;
            this.RegularPrice = price;
        }
        public ProductPriceModel(int minamount, decimal price,decimal regularprice)
        {
            this.MinAmount = minamount;
            this.Price = price;
            this.RegularPrice = regularprice;
        }

        public int MinAmount { get; set; }
        public decimal Price { get; set; }
        public decimal RegularPrice { get; set; }
        public string PriceText { get; set; }
   }
}
