/*
 * Declares a public model class with no fields, properties or methods.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ImageGroup
    {
    }
}
