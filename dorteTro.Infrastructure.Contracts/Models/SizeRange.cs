/*
 * A numeric range given by a minimum and a maximum, both starting at zero.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class SizeRange
    {
        public SizeRange()
        {
            MinValue = 0;
            MaxValue = 0;
        }

        public double MinValue { get; set; }
        public double MaxValue { get; set; }

       
    }
}
