/*
 * Declares an empty class whose only member is a parameterless constructor, so it holds no state.
 */
namespace dorteTro.Infrastructure.Contracts
{
    public class EnterDummy
    {
        public EnterDummy()
        {}
    }
}
