/*
 * Minimal product contract of ID, name, ordered height and width as doubles, and a decimal price.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public interface IProductModel
    { 
        string ID{get;set;}
        string Name{get;set;}
        double OrderedHeigth{get;set;}
        double OrderedWidth{get;set;}
        decimal Price {get;set;}
    }
}
