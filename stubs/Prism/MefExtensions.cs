// Replacement for Prism 4's MEF extensions as this project's maker extended them (the module
// manager's Offline flag and the loader's StreamNotSaved event), written from their callers here.
// The bootstrapper composes the application; the module manager downloads each module package
// (or, offline-capable, takes the stored copy), loads its assemblies and initializes its module.
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Windows;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;

namespace Microsoft.Practices.Prism.MefExtensions.Modularity
{
    public abstract class MefBootstrapper
    {
        protected ILoggerFacade Logger { get; set; }
        private IModuleCatalog moduleCatalog;
        protected AggregateCatalog AggregateCatalog { get; set; }
        protected CompositionContainer Container { get; set; }
        protected UIElement Shell { get; set; }

        public void Run()
        {
            Logger = CreateLogger();
            moduleCatalog = CreateModuleCatalog();
            AggregateCatalog = new AggregateCatalog();
            ConfigureAggregateCatalog();
            Container = new CompositionContainer(AggregateCatalog);
            ConfigureContainer();
            Shell = (UIElement)CreateShell();
            InitializeShell();
            IModuleManager manager = Container.GetExportedValue<IModuleManager>();
            if (manager is MefModuleManager)
                ((MefModuleManager)manager).Container = Container;
            manager.Run();
        }

        protected abstract ILoggerFacade CreateLogger();
        protected abstract IModuleCatalog CreateModuleCatalog();
        protected abstract DependencyObject CreateShell();

        /// <summary>Adds this replacement's own parts: module manager, event aggregator, region manager.</summary>
        protected virtual void ConfigureAggregateCatalog()
        {
            AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(MefBootstrapper).Assembly));
        }

        protected virtual void ConfigureContainer()
        {
            CompositionBatch batch = new CompositionBatch();
            batch.AddExportedValue<ILoggerFacade>(Logger);
            batch.AddExportedValue<IModuleCatalog>(moduleCatalog);
            batch.AddExportedValue<AggregateCatalog>(AggregateCatalog);
            Container.Compose(batch);
        }

        /// <summary>The shell comes composed from the container, so nothing is left to do.</summary>
        protected virtual void InitializeShell() { }
    }

    /// <summary>
    /// Gets the package of every WhenAvailable module at once, and initializes each module once
    /// its package is there and the modules it depends on are initialized. A failure that no
    /// LoadModuleCompleted handler marks handled is thrown on the dispatcher, where it becomes the
    /// application's unhandled exception.
    /// </summary>
    [Export(typeof(IModuleManager))]
    public class MefModuleManager : IModuleManager
    {
        private readonly IModuleCatalog moduleCatalog;
        private readonly AggregateCatalog aggregateCatalog;
        private readonly Dictionary<ModuleInfo, byte[]> packages = new Dictionary<ModuleInfo, byte[]>();
        private readonly List<string> initialized = new List<string>();

        [ImportingConstructor]
        public MefModuleManager(IModuleCatalog moduleCatalog, AggregateCatalog aggregateCatalog)
        {
            this.moduleCatalog = moduleCatalog;
            this.aggregateCatalog = aggregateCatalog;
            MefXapModuleTypeLoader = new MefXapModuleTypeLoader();
        }

        public bool Offline { get; set; }
        public MefXapModuleTypeLoader MefXapModuleTypeLoader { get; private set; }
        internal CompositionContainer Container { get; set; }

        public event EventHandler<ModuleDownloadProgressChangedEventArgs> ModuleDownloadProgressChanged;
        public event EventHandler<LoadModuleCompletedEventArgs> LoadModuleCompleted;

        public void Run()
        {
            foreach (ModuleInfo module in moduleCatalog.Modules.Where(m => m.InitializationMode == InitializationMode.WhenAvailable).ToList())
            {
                ModuleInfo m = module;
                MefXapModuleTypeLoader.Load(m, Offline,
                    () => { if (ModuleDownloadProgressChanged != null) ModuleDownloadProgressChanged(this, new ModuleDownloadProgressChangedEventArgs(m, 100)); },
                    (package, error) =>
                    {
                        if (error != null)
                            Completed(m, error);
                        else
                            packages.Add(m, package);
                        InitializeReadyModules();
                    });
            }
        }

        private void InitializeReadyModules()
        {
            ModuleInfo module;
            while ((module = packages.Keys.FirstOrDefault(m => m.DependsOn.All(initialized.Contains))) != null)
            {
                byte[] package = packages[module];
                packages.Remove(module);
                Exception error = null;
                try
                {
                    Initialize(module, package);
                    initialized.Add(module.ModuleName);
                }
                catch (Exception e)
                {
                    error = e is TargetInvocationException ? e.InnerException : e;
                }
                Completed(module, error);
            }
        }

        private void Completed(ModuleInfo module, Exception error)
        {
            LoadModuleCompletedEventArgs args = new LoadModuleCompletedEventArgs(module, error);
            if (LoadModuleCompleted != null) LoadModuleCompleted(this, args);
            if (error != null && !args.IsErrorHandled)
                Deployment.Current.Dispatcher.BeginInvoke(() => { throw new InvalidOperationException("Failed to load module " + module.ModuleName + ": " + error.Message, error); });
        }

        /// <summary>
        /// Adds the package's assemblies to the aggregate catalog, then creates the module type
        /// through the container, filling its constructor from the container's exports. Without a
        /// ModuleType it is the IModule class named as the module, in the package or loaded.
        /// </summary>
        private void Initialize(ModuleInfo module, byte[] package)
        {
            List<Assembly> assemblies = new List<Assembly>();
            using (ZipArchive zip = new ZipArchive(new MemoryStream(package)))
                foreach (ZipArchiveEntry entry in zip.Entries.Where(e => e.FullName.EndsWith(".dll", StringComparison.OrdinalIgnoreCase)))
                {
                    MemoryStream ms = new MemoryStream();
                    using (Stream s = entry.Open()) s.CopyTo(ms);
                    Assembly assembly = Assembly.Load(ms.ToArray());
                    assemblies.Add(assembly);
                    aggregateCatalog.Catalogs.Add(new AssemblyCatalog(assembly));
                }
            IEnumerable<Assembly> candidates = assemblies.Concat(AppDomain.CurrentDomain.GetAssemblies());
            Type type = !string.IsNullOrEmpty(module.ModuleType) ? Type.GetType(module.ModuleType, name => candidates.FirstOrDefault(a => a.GetName().Name == name.Name), null, false)
                : candidates.SelectMany(a => a.GetTypes()).FirstOrDefault(t => t.Name == module.ModuleName && typeof(IModule).IsAssignableFrom(t));
            if (type == null)
                throw new TypeLoadException("The package " + module.Ref + " holds no module type '" + (string.IsNullOrEmpty(module.ModuleType) ? module.ModuleName : module.ModuleType) + "'.");
            ConstructorInfo constructor = type.GetConstructors().OrderByDescending(c => c.GetParameters().Length).First();
            MethodInfo getExportedValue = typeof(ExportProvider).GetMethod("GetExportedValue", Type.EmptyTypes);
            object[] arguments = constructor.GetParameters().Select(p => getExportedValue.MakeGenericMethod(p.ParameterType).Invoke(Container, null)).ToArray();
            ((IModule)constructor.Invoke(arguments)).Initialize();
        }
    }

    /// <summary>
    /// Gets a module package from its Ref (relative to the address the application was loaded
    /// from) or, offline-capable, from the copy FileManager.SaveModuls stored: the Ref's file name
    /// without its query, upper-cased. A package downloaded while offline-capable goes to
    /// StreamNotSaved, with the Ref as sender, for the program to keep.
    /// </summary>
    public class MefXapModuleTypeLoader
    {
        public event EventHandler<OpenReadCompletedEventArgs> StreamNotSaved;

        internal void Load(ModuleInfo module, bool offline, Action downloaded, Action<byte[], Exception> done)
        {
            string storedName = Path.GetFileName(module.Ref.Split('?')[0]).ToUpper(new CultureInfo("de-DE"));
            if (offline)
            {
                using (IsolatedStorageFile store = IsolatedStorageFile.GetUserStoreForApplication())
                    if (store.FileExists(storedName))
                    {
                        byte[] stored;
                        using (Stream s = store.OpenFile(storedName, FileMode.Open, FileAccess.Read))
                            stored = ReadAll(s);
                        Deployment.Current.Dispatcher.BeginInvoke(() => done(stored, null));
                        return;
                    }
            }

            WebClient wc = new WebClient();
            wc.OpenReadCompleted += (sender, e) =>
            {
                if (e.Error != null)
                {
                    done(null, e.Error);
                    return;
                }
                byte[] package = ReadAll(e.Result);
                e.Result.Position = 0;
                downloaded();
                if (offline && StreamNotSaved != null)
                    StreamNotSaved(module.Ref, e);
                done(package, null);
            };
            Uri source = Application.Current.Host.Source;
            wc.OpenReadAsync(source == null ? new Uri(module.Ref, UriKind.RelativeOrAbsolute) : new Uri(source, module.Ref));
        }

        private static byte[] ReadAll(Stream stream)
        {
            MemoryStream ms = new MemoryStream();
            stream.CopyTo(ms);
            return ms.ToArray();
        }
    }
}
