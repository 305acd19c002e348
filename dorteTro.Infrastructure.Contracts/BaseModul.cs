/*
 * Prism module that receives the region manager, module catalog and MEF composition container
 * through its importing constructor and keeps them in read-only fields.
 */
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using System.Windows;
using System.Windows.Controls;

namespace dorteTro.Infrastructure.Contracts
{
    public class BaseModul : IModule
    {
        private readonly IRegionManager regionManager;
        private readonly IModuleCatalog catalog;
        private readonly CompositionContainer container;

        [ImportingConstructor]
        public BaseModul(IRegionManager RegionManager, IModuleCatalog Catalog,CompositionContainer Container)
        {
            regionManager = RegionManager;
            catalog = Catalog;
            container = Container;
        }
        /// <summary>
        /// Prism calls this when the module loads; the empty body registers no views and changes no
        /// regions.
        /// </summary>
        public void Initialize()
        {
        }
    }
}
