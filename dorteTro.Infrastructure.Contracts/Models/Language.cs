/*
 * Pairs a language code with its name.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class Language
    {
        public string Code { get; set; }
        public string Name { get; set; }
    }
}
