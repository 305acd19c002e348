/*
 * Abstract Prism module base that keeps the region manager, module catalog and MEF composition
 * container handed to it, for derived modules to use.
 */
using System.Windows;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using System.ComponentModel.Composition.Hosting;
using dorteTro.Infrastructure.Contracts.Events;
using Microsoft.Practices.Prism.Events;
using dorteTro.Infrastructure.Contracts.Models;
using dorteTro.Infrastructure.Contracts;
namespace dorteTro.Base
{
    public abstract class BaseModul : IModule
    {
        public readonly IRegionManager regionManager;
        public readonly IModuleCatalog catalog;
        public readonly CompositionContainer container;
        

        public BaseModul(IRegionManager RegionManager, IModuleCatalog Catalog, CompositionContainer Container)
        {
            regionManager = RegionManager;
            catalog = Catalog;
            container = Container;
            

        }

        #region IModule Members
        /// <summary>
        /// Does nothing and is not virtual, so IModule calls reach this body unless a derived class
        /// re-implements the interface.
        /// </summary>
        public void Initialize()
        {

        }
        #endregion
        
    }
}
