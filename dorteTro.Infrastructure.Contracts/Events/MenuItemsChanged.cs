/*
 * Prism aggregator event carrying a ProductMenusModel payload, with no members of its own.
 */
using Microsoft.Practices.Prism.Events;
using dorteTro.Infrastructure.Contracts.Models;

namespace dorteTro.Infrastructure.Contracts.Events
{
    public class MenuItemsChanged : CompositePresentationEvent<ProductMenusModel>
    {
    }
}
