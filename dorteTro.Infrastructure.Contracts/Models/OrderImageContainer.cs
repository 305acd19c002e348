/*
 * Bundles a product, one image, an amount and an Images object for an order.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class OrderImageContainer
    {
        public ProductModel Product { get; set; }
        public ImageData Image { get; set; }
        public int Amount { get; set; }
        public Images Images { get; set; }
    }
}
