/*
 * Picks a tiered price from a list of tiers by order amount.
 */
using System;
using System.Collections.Generic;
using System.Linq;
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ProductPricesModel
    {
        public List<ProductPriceModel> Prices { get; set; }
        /// <summary>
        /// Returns the price of the tier with the highest MinAmount not above Amount, otherwise the
        /// product's base Price. With tiers at 1 and 10, an Amount of 7 gets the 1-tier price.
        /// Prices must not be null.
        /// </summary>
        public decimal Price(int Amount,ProductModel product)
        {
            if (Prices.Where(pp => pp.MinAmount <= Amount).Count() == 0)
                return product.Price;
            return Prices.OrderByDescending(pp => pp.MinAmount).Where(pp => pp.MinAmount <= Amount).First().Price;

        }
        /// <summary>
        /// Reads the price of the tier with the highest MinAmount. An empty list throws
        /// InvalidOperationException.
        /// </summary>
        public decimal MinimumPrice
        {
            get
            {
                return Prices.OrderByDescending(pp => pp.MinAmount).First().Price;
            }
        }
    }

}
