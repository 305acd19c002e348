/*
 * Application modes. Designer is set to 4, which leaves 3 unnamed and makes ImageEditor 5.
 */
namespace dorteTro.Infrastructure.Contracts.Models
{
    public enum ContextMode
    {
        Start,
        Products,
        Cart,
        Designer = 4,
        ImageEditor
    }
}
