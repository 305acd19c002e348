/*
 * Configures the Prism application for one subdealer, using the model and base address given by
 * App. Run calls these overrides. ConfigureContainer exports the model, the container and an
 * Images instance, and collects module packages the loader reports as not saved into
 * SubDealerModel for saving at exit. CreateModuleCatalog reads the subdealer's catalog resource,
 * or an inline catalog under a debugger. It prefixes each package path with the base address,
 * makes every listed module depend on an added ImagingModul, and adds EditorsModul when the page
 * asks for colors mode. InitializeShell swaps the shell into the Grid that App showed as its start
 * screen.
 */
using System;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Diagnostics;
using System.IO;
using System.IO.IsolatedStorage;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using Microsoft.Practices.Prism.Logging;
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.MefExtensions.Modularity;
using dorteTro.Base.Tools;
using dorteTro.Infrastructure.Contracts;
using dorteTro.Infrastructure.Contracts.Models;
using System.Net;
using ICSharpCode.SharpZipLib.Core;
using dorteTro.Tools;


namespace dorteTro
{
    /// <summary>
    /// Bootstraps the Prism application with MEF for a subdealer.
    /// </summary>
    public class BootStrapper : MefBootstrapper
    {
        /// <summary>
        /// Exported into the container for modules to import, and used to locate the subdealer's
        /// catalog resource.
        /// </summary>
        SubDealerModel subdealer;
        /// <summary>
        /// Prefix for every module package path; empty leaves paths unchanged.
        /// </summary>
        string baseUri = "";

        /// <summary>
        /// Module catalog used instead of the subdealer resource only while a debugger is attached.
        /// Its modules also get the ImagingModul dependency added in CreateModuleCatalog.
        /// </summary>
        string DebugHelperModuleCatalogue = @"<Modularity:ModuleCatalog xmlns=""http://schemas.microsoft.com/winfx/2006/xaml/presentation"" 
						  xmlns:x=""http://schemas.microsoft.com/winfx/2006/xaml"" 
						  xmlns:sys=""clr-namespace:System;assembly=mscorlib"" 
						  xmlns:Modularity=""clr-namespace:Microsoft.Practices.Prism.Modularity;assembly=Microsoft.Practices.Prism"">
	<Modularity:ModuleInfo ModuleName=""ServiceModul"" InitializationMode=""WhenAvailable"" Ref=""dorteTro.Moduls.Services_7.1.xap"" ModuleType=""dorteTro.Moduls.ServiceModul, dorteTro.Moduls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" />
	<Modularity:ModuleInfo ModuleName=""InfoModul"" InitializationMode=""WhenAvailable"" Ref=""dorteTro.Moduls.Info_7.1.xap"" ModuleType=""dorteTro.Moduls.InfoModul, dorteTro.Moduls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" >
		<Modularity:ModuleInfo.DependsOn>
			<sys:String>ServiceModul</sys:String>
		</Modularity:ModuleInfo.DependsOn>
	</Modularity:ModuleInfo>
	<Modularity:ModuleInfo ModuleName=""ProductsModul"" InitializationMode=""WhenAvailable"" Ref=""dorteTro.Moduls.ProductsModul_7.1.xap"" ModuleType=""dorteTro.Moduls.ProductsModul, dorteTro.Moduls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" >
		<Modularity:ModuleInfo.DependsOn>
			<sys:String>ServiceModul</sys:String>
			<sys:String>InfoModul</sys:String>
		</Modularity:ModuleInfo.DependsOn>
	</Modularity:ModuleInfo>
	<Modularity:ModuleInfo ModuleName=""ShoppingCartModul"" InitializationMode=""OnDemand"" Ref=""dorteTro.Moduls.ShoppingCart_7.0.xap"" ModuleType=""dorteTro.Moduls.ShoppingCartModul, dorteTro.Moduls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" >
		<Modularity:ModuleInfo.DependsOn>
			<sys:String>ServiceModul</sys:String>
			<sys:String>ProductsModul</sys:String>
		</Modularity:ModuleInfo.DependsOn>
	</Modularity:ModuleInfo>
	<Modularity:ModuleInfo ModuleName=""ImageViewerModul"" InitializationMode=""OnDemand"" Ref=""dorteTro.Moduls.ImageViewer_7.0.xap"" ModuleType=""dorteTro.Moduls.ImageViewerModul, dorteTro.Moduls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" />
	<Modularity:ModuleInfo ModuleName=""FileUploaderModul"" InitializationMode=""OnDemand"" Ref=""dorteTro.Moduls.FileUploader_7.0.xap"" ModuleType=""dorteTro.Moduls.FileUploaderModul, dorteTro.Moduls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" />
	<Modularity:ModuleInfo ModuleName=""PrintsDesignerModul"" InitializationMode=""OnDemand"" Ref=""dorteTro.Designers.Prints_7.1.xap"" ModuleType=""dorteTro.Designers.PrintsDesignerModul, dorteTro.Designers, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" >
		<Modularity:ModuleInfo.DependsOn>
			<sys:String>ServiceModul</sys:String>
			<sys:String>ShoppingCartModul</sys:String>
		</Modularity:ModuleInfo.DependsOn>
	</Modularity:ModuleInfo>
	<Modularity:ModuleInfo ModuleName=""PosterDesignerModul"" InitializationMode=""OnDemand"" Ref=""dorteTro.Designers.Poster_7.0.xap"" ModuleType=""dorteTro.Designers.PosterDesignerModul, dorteTro.Designers, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" >
		<Modularity:ModuleInfo.DependsOn>
			<sys:String>ServiceModul</sys:String>
			<sys:String>ShoppingCartModul</sys:String>
		</Modularity:ModuleInfo.DependsOn>
	</Modularity:ModuleInfo>
	<Modularity:ModuleInfo ModuleName=""ImageEditorModul"" InitializationMode=""OnDemand"" Ref=""dorteTro.Moduls.ImageEditor_7.0.xap"" ModuleType=""dorteTro.Moduls.ImageEditorModul, dorteTro.Moduls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" />
	<Modularity:ModuleInfo ModuleName=""FunDesignerModul"" InitializationMode=""OnDemand"" Ref=""dorteTro.Designers.Fun_7.0.xap"" ModuleType=""dorteTro.Designers.FunDesignerModul, dorteTro.Designers, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null"" >
		<Modularity:ModuleInfo.DependsOn>
			<sys:String>ServiceModul</sys:String>
			<sys:String>ShoppingCartModul</sys:String>
		</Modularity:ModuleInfo.DependsOn>
	</Modularity:ModuleInfo>
</Modularity:ModuleCatalog>";

        /// <summary>
        /// Leaves subdealer null and baseUri empty.
        /// </summary>
        public BootStrapper() { }

        public BootStrapper(SubDealerModel Subdealer, string uri = "")
            : base()
        {
            // Only a non-empty argument replaces the empty default.
            if (uri != "") baseUri = uri;
            subdealer = Subdealer;
        }

        protected override ILoggerFacade CreateLogger()
        {
            return new MyLogger();
        }


        /// <summary>
        /// Creates the shell or main window of the application.
        /// </summary>
        /// <returns>The shell of the application.</returns>
        /// <remarks>
        /// If the returned instance is a <see cref="DependencyObject"/>, the
        /// <see cref="Bootstrapper"/> will attach the default <see cref="IRegionManager"/> of
        /// the application in its <see cref="RegionManager.RegionManagerProperty"/> attached property
        /// in order to be able to add regions by using the <see cref="RegionManager.RegionNameProperty"/>
        /// attached property from XAML.
        /// </remarks>
        protected override DependencyObject CreateShell()
        {
            // Resolving Shell from MEF also satisfies its ViewModel import, which becomes its
            // DataContext.
            return Container.GetExportedValue<Shell>();
        }

        /// <summary>
        /// Initializes the shell.
        /// </summary>
        /// <remarks>
        /// The base implementation ensures the shell is composed in the container.
        /// </remarks>
        protected override void InitializeShell()
        {
            base.InitializeShell();
            // Throws if RootVisual is not the Grid set by App.StartClientDownload. Clearing it
            // removes the start-screen image.
            var c = (Grid)App.Current.RootVisual;

            c.Children.Clear();
            c.Children.Add(this.Shell);

        }

        protected override void ConfigureContainer()
        {
            base.ConfigureContainer();

            // Modules can import the container itself, the subdealer model, and an Images
            // instance. Images is exported under the contract name "Images", so importers must use
            // that name.
            CompositionBatch batch = new CompositionBatch();
            batch.AddExportedValue<CompositionContainer>(this.Container);
            batch.AddExportedValue<SubDealerModel>(subdealer);
            batch.AddExportedValue<Images>("Images", new Images());


            this.Container.Compose(batch);

            // The cast throws if the exported IModuleManager is not a MefModuleManager.
            MefModuleManager moduleManager = (MefModuleManager)Container.GetExportedValue<IModuleManager>();
            // Offline is set to true, and reset to false when a debugger is attached.
            moduleManager.Offline = true;
            if (System.Diagnostics.Debugger.IsAttached)
                moduleManager.Offline = false;

            // Lets packages that the loader did not save be kept in memory for saving at exit.
            moduleManager.MefXapModuleTypeLoader.StreamNotSaved += new EventHandler<OpenReadCompletedEventArgs>(MefXapModuleTypeLoader_StreamNotSaved);
            
        }

        /// <summary>
        /// Copies the downloaded package into memory so it can be saved at exit.
        /// </summary>
        void MefXapModuleTypeLoader_StreamNotSaved(object sender, OpenReadCompletedEventArgs e)
        {
            // Reads the whole stream using its Length, so the stream must report a length. The
            // copy keeps the bytes independent of the download stream. SubDealerModel.AddModul
            // keys it by sender.ToString(), and App.Application_Exit saves
            // SubDealerModel.ModulStreams.
            byte[] buffer = new BinaryReader(e.Result).ReadBytes((int)e.Result.Length);
            MemoryStream m = new MemoryStream(buffer);
            SubDealerModel.AddModul(sender.ToString(), m);
        }

        protected override void ConfigureAggregateCatalog()
        {
            base.ConfigureAggregateCatalog();

            // Scans this assembly and EnterDummy's assembly for exports, which is how Shell and
            // its view model are found.
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(BootStrapper).Assembly));
            this.AggregateCatalog.Catalogs.Add(new AssemblyCatalog(typeof(EnterDummy).Assembly));

        }


        protected override IModuleCatalog CreateModuleCatalog()
        {

            // Add The Modules for the subdealer
            StreamReader sr = Tools.Resources.GetStream(subdealer,"ModulesCatalog.xaml");
            IModuleCatalog modulecatalog;
            if (System.Diagnostics.Debugger.IsAttached)
            {
                // Pauses every debug start here before the inline catalog is used.
                System.Diagnostics.Debugger.Break();
                
                MemoryStream m2 = new MemoryStream(Encoding.UTF8.GetBytes(DebugHelperModuleCatalogue));
                m2.Seek(0, SeekOrigin.Begin);
                modulecatalog = ModuleCatalog.CreateFromXaml(m2);

                
            }
            else
            {
                
                // Without a debugger the catalog comes from the subdealer's ModulesCatalog.xaml
                // resource. The reader is opened in both cases and closed below.
                modulecatalog = ModuleCatalog.CreateFromXaml(sr.BaseStream);
            }
            sr.Close();

            
            
            foreach (ModuleInfo module in modulecatalog.Modules)
            {
                module.Ref = baseUri + module.Ref;

                // aktuallisiert in release
                if (!System.Diagnostics.Debugger.IsAttached && !Application.Current.IsRunningOutOfBrowser)
                    module.Ref += "?time=" + DateTime.Now.ToString("ddMMyyyHHmmss");

                // Makes every listed module wait for ImagingModul. It is added after the loop, so
                // it does not get a dependency on itself.
                module.DependsOn.Add("ImagingModul");
            }

            // Created with an empty module type, unlike EditorsModul below.
            ModuleInfo app_image = new ModuleInfo("ImagingModul", "");
            app_image.Ref = baseUri + "dorteTro.Moduls.Imaging_2.0.xap";
            app_image.InitializationMode = InitializationMode.WhenAvailable;
            modulecatalog.AddModule(app_image);

            bool paint = false;
            if (!Application.Current.IsRunningOutOfBrowser)
            {
                if (HtmlPage.Document.QueryString != null)
                    paint = HtmlPage.Document.QueryString.ContainsKey("modus") && HtmlPage.Document.QueryString["modus"].Equals("colors");
            }

            if (paint)
            {
                ModuleInfo app_paint = new ModuleInfo("EditorsModul", "");
                app_paint.Ref = baseUri + "dorteTro.Editor_1.0.xap";
                app_paint.InitializationMode = InitializationMode.WhenAvailable;
                // Added after the loop, so EditorsModul depends on ServiceModul but not on
                // ImagingModul.
                app_paint.DependsOn.Add("ServiceModul");

                app_paint.ModuleType = "dorteTro.Moduls.EditorsModul, dorteTro.Moduls, Version=1.0.0.0, Culture=neutral, PublicKeyToken=null";


                modulecatalog.AddModule(app_paint);
            }

            return modulecatalog;
        }

      
    }
}
