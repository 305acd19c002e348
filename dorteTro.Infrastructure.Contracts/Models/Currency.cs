/*
 * Names a currency by code and name, together with its Money and Symbol strings.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public class Currency
    {
        public string Code { get; set; }
        public string Name { get; set; }
        public string Money { get; set; }
        public string Symbol {get;set;}
    }
}
