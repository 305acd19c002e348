/*
 * Tracks the views a controller places into named Prism regions and removes them when another part
 * of the program announces a different context. A controller is tied to one ContextMode and
 * subscribes to ProgramContextChanged in its constructor. RegisterView can publish its own context
 * first, which makes every other subscribed controller with a different context clear its tracked
 * views. Views are created once per region name and reused. Views shown without RemainVisible go
 * into a name-keyed list, which RemoveView and a context change both drain.
 */
using System.Collections.Generic;
using System.Linq;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Resources;
using dorteTro.Base;
using dorteTro.Tools;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.Events;
using dorteTro.Infrastructure.Contracts.ServiceContracts;
using dorteTro.Infrastructure.Contracts.Models;
using System.Reflection;
using dorteTro.Infrastructure.Contracts.Events;

namespace dorteTro.Base
{
    public class BaseController
    {
        public IModuleCatalog container;
        public IRegionManager regionManager;
        public IEventAggregator eventAggregator;
        /// <summary>
        /// Compared with every published context; only a differing value triggers cleanup.
        /// </summary>
        public ContextMode currentContext { get; set; }
        /// <summary>
        /// Views shown without RemainVisible, with at most one entry per view name.
        /// </summary>
        private CleanUpContainers Views { get; set; }
        
        public BaseController(IModuleCatalog Container, IRegionManager RegionManager, IEventAggregator EventAggregator, ContextMode CurrentContext)
        {
            container = Container;
            regionManager = RegionManager;
            eventAggregator = EventAggregator;
            currentContext = CurrentContext;
            Views = new CleanUpContainers();
            // This controller also receives its own publications, but the equal context leaves its
            // views in place.
            eventAggregator.GetEvent<ProgramContextChanged>().Subscribe(ContextChanged);
        }
        
        public void RegisterView(string regionName, string viewName, System.Type viewType, object viewModel, bool RemainVisible = false, bool FocusMe = true)
        {
            
            try
            {
                
                
                // Publishing first lets other controllers clear their views before this one is
                // shown.
                if (FocusMe)
                {
                    PublishMe();
                }
                    
                IRegion region = regionManager.Regions[regionName];

                if (region == null) return;
                // An existing view under this name is reused and activated; otherwise a new
                // instance is made with the type's parameterless constructor and added under the
                // name.
                object view = region.GetView(viewName);
                if (view == null)
                {
                    view = System.Activator.CreateInstance(viewType);
                    region.Add(view, viewName);
                }
                else
                    region.Activate(view);
                
                if (!RemainVisible)
                    RegisterViewForCleanUp(view, region, viewName);
                if (viewModel != null)
                {
                    // The model is set through a public ViewModel property of viewType; a type
                    // without one ends in the message box below.
                    PropertyInfo Info = viewType.GetProperty("ViewModel");
                    Info.SetValue(view, viewModel, null);
                }
            }
            catch(Exception ex)
            {
              MessageBox.Show(ex.ToString());
            }
        }

        public void RemoveView(string viewName)
        {
            // Scans from the end so removing an entry leaves the indices still to visit unchanged;
            // views not in the list, such as ones kept with RemainVisible, are ignored.
            for (int i =Views.Count-1;i>=0;i--)
            {
                CleanUpContainer c = Views[i];
                if (c.Name == viewName)
                {
                    c.Remove();
                    Views.Remove(c);
                    return;
                }
            }


        
        }

        private void RegisterViewForCleanUp(object view, IRegion region, string viewName)
        {
            if (!Views.Contains(viewName))
            {
                CleanUpContainer c = new CleanUpContainer(viewName, view, region);
                Views.Add(c);
            }
        }
        
        class CleanUpContainers : List<CleanUpContainer>
        {
            public bool Contains(string view)
            {

                foreach (CleanUpContainer cc in this)
                {
                    if (cc.Name == view)
                        return true;
                }

                return false;
            }

        }

        class CleanUpContainer
        {
            public CleanUpContainer(string viewName, object view, IRegion region)
            {
                Region = region;
                View = view;
                Name = viewName;
            }
            public object View { get; set; }
            public IRegion Region { get; set; }
            public string Name { get; set; }
            public void Remove()
            {
                Region.Remove(View);
            }
        }
        
        #region Contextmode hantering
        public void ContextChanged(ContextMode Context)
        {
            
            if (Context != currentContext)
            {
                CleanUp();
            }
        }

        private void CleanUp()
        {
            // Walks backwards for the same reason as RemoveView, emptying the list once every view
            // has left its region.
            for (int i = Views.Count-1;i>=0;i--)
            {
                CleanUpContainer Container = Views[i];
                Container.Remove();
                Views.Remove(Container);


            }


        }

        private void PublishMe()
        {

            this.eventAggregator.GetEvent<ProgramContextChanged>().Publish(currentContext);

        }
        #endregion
    }
}
