/*
 * Prism aggregator event carrying a string payload, with no members of its own.
 */
using Microsoft.Practices.Prism.Events;

namespace dorteTro.Infrastructure.Contracts.Events
{
    public class SaveUnknownWordsInvoked : CompositePresentationEvent<string>
    {
    }
}
