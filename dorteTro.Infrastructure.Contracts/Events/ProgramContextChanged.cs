/*
 * Prism aggregator event whose payload is a ContextMode value from the Models namespace.
 */
using Microsoft.Practices.Prism.Events;

namespace dorteTro.Infrastructure.Contracts.Events
{
    public class ProgramContextChanged : CompositePresentationEvent<Models.ContextMode> { }
}
