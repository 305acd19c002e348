/*
 * One description and value pair of text. Both are strings, so any number must be formatted before
 * it is stored here.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class OrderSumItem
    {
        public string Description { get; set; }
        public string Value { get; set; }
        public OrderSumItem()
        {
        }
        public OrderSumItem(string description,string value)
        {
            this.Description = description;
            this.Value = value;

        }
    }
}
