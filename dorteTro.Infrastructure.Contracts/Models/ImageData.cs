namespace dorteTro.Infrastructure.Contracts.Models
{
    /// <summary>
    /// A customer image's original pixel size.
    /// </summary>
    public class ImageData
    {
        public double OriginalWidth { get; set; }
        public double OriginalHeight { get; set; }
    }
}
