// Replacement for Prism 4's module catalog and module contracts, written from their callers in
// this project. CreateFromXaml reads a catalog written as BootStrapper's DebugHelperModuleCatalogue
// is, from the XML text itself, without a XAML reader.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public enum InitializationMode { WhenAvailable, OnDemand }

    public class ModuleInfo
    {
        public ModuleInfo() { DependsOn = new Collection<string>(); }
        public ModuleInfo(string name, string type) : this() { ModuleName = name; ModuleType = type; }

        public string ModuleName { get; set; }
        public string ModuleType { get; set; }
        public string Ref { get; set; }
        public InitializationMode InitializationMode { get; set; }
        public Collection<string> DependsOn { get; set; }
    }

    public interface IModuleCatalog
    {
        IEnumerable<ModuleInfo> Modules { get; }
        void AddModule(ModuleInfo moduleInfo);
    }

    public class ModuleCatalog : IModuleCatalog
    {
        private readonly List<ModuleInfo> modules = new List<ModuleInfo>();

        public IEnumerable<ModuleInfo> Modules { get { return modules; } }

        /// <summary>
        /// Modules are only appended. Unlike Prism's ModuleCatalog, duplicate names and unknown or
        /// circular DependsOn entries are never checked.
        /// </summary>
        public void AddModule(ModuleInfo moduleInfo) { modules.Add(moduleInfo); }

        /// <summary>
        /// Each ModuleInfo element gives a module from its ModuleName, InitializationMode, Ref and
        /// ModuleType attributes and the names listed in its ModuleInfo.DependsOn element.
        /// </summary>
        public static ModuleCatalog CreateFromXaml(Stream xamlStream)
        {
            ModuleCatalog catalog = new ModuleCatalog();
            // Only ModuleInfo elements directly under the root are read. Modules inside a
            // ModuleInfoGroup, which Prism's XAML catalog loads, are skipped here.
            foreach (XElement e in XElement.Load(xamlStream).Elements().Where(x => x.Name.LocalName == "ModuleInfo"))
            {
                ModuleInfo module = new ModuleInfo((string)e.Attribute("ModuleName"), (string)e.Attribute("ModuleType"));
                module.Ref = (string)e.Attribute("Ref");
                if (e.Attribute("InitializationMode") != null)
                    module.InitializationMode = (InitializationMode)Enum.Parse(typeof(InitializationMode), (string)e.Attribute("InitializationMode"));
                foreach (XElement dependency in e.Elements().Where(x => x.Name.LocalName == "ModuleInfo.DependsOn").Elements())
                    module.DependsOn.Add(dependency.Value);
                catalog.AddModule(module);
            }
            return catalog;
        }
    }

    public class ModuleDownloadProgressChangedEventArgs : EventArgs
    {
        public ModuleDownloadProgressChangedEventArgs(ModuleInfo moduleInfo, int progressPercentage)
        {
            ModuleInfo = moduleInfo;
            ProgressPercentage = progressPercentage;
        }
        public ModuleInfo ModuleInfo { get; private set; }
        public int ProgressPercentage { get; private set; }
    }

    public class LoadModuleCompletedEventArgs : EventArgs
    {
        public LoadModuleCompletedEventArgs(ModuleInfo moduleInfo, Exception error)
        {
            ModuleInfo = moduleInfo;
            Error = error;
        }
        public ModuleInfo ModuleInfo { get; private set; }
        public Exception Error { get; private set; }
        public bool IsErrorHandled { get; set; }
    }

    public interface IModuleManager
    {
        event EventHandler<ModuleDownloadProgressChangedEventArgs> ModuleDownloadProgressChanged;
        event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;
        void Run();
    }
}
