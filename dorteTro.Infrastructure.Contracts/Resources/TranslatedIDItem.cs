/*
 * Declares a public resource item class with no fields, properties or methods.
 */
namespace dorteTro.Infrastructure.Contracts.Resources
{
    public class TranslatedIDItem
    {
    }
}
