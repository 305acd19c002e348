// Replacement for Prism 4's regions, written from their callers in this project: the region
// manager finds a region by name and throws for an unknown one; a region keeps its views by name.
// No XAML here defines a region, so the module that owns one adds it with Regions.Add.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegion
    {
        string Name { get; }
        void Add(object view, string viewName);
        object GetView(string viewName);
        void Activate(object view);
        void Remove(object view);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
        void Add(IRegion region);
    }

    public interface IRegionManager
    {
        IRegionCollection Regions { get; }
    }

    public class Region : IRegion
    {
        private readonly Dictionary<string, object> views = new Dictionary<string, object>();
        private readonly List<object> activeViews = new List<object>();

        public string Name { get; set; }
        public IEnumerable<object> ActiveViews { get { return activeViews; } }

        /// <summary>A name already in use throws.</summary>
        public void Add(object view, string viewName)
        {
            if (views.ContainsKey(viewName))
                throw new InvalidOperationException("The region " + Name + " already contains a view named " + viewName + ".");
            views.Add(viewName, view);
        }

        public object GetView(string viewName)
        {
            object view;
            return views.TryGetValue(viewName, out view) ? view : null;
        }

        public void Activate(object view)
        {
            if (views.ContainsValue(view) && !activeViews.Contains(view))
                activeViews.Add(view);
        }

        public void Remove(object view)
        {
            activeViews.Remove(view);
            foreach (string name in views.Where(v => v.Value == view).Select(v => v.Key).ToList())
                views.Remove(name);
        }
    }

    [Export(typeof(IRegionManager))]
    public class RegionManager : IRegionManager
    {
        public IRegionCollection Regions { get; } = new RegionCollection();

        private class RegionCollection : IRegionCollection
        {
            private readonly Dictionary<string, IRegion> regions = new Dictionary<string, IRegion>();

            public IRegion this[string regionName]
            {
                get
                {
                    IRegion region;
                    if (!regions.TryGetValue(regionName, out region))
                        throw new KeyNotFoundException("The region manager does not contain the " + regionName + " region.");
                    return region;
                }
            }

            public void Add(IRegion region) { regions.Add(region.Name, region); }
        }
    }
}
