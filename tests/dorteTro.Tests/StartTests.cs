/*
 * Runs the program's start-up against the fake server from TestHost. Each test resets it and
 * writes a dealer package and module manifests. It then pumps StartLoader, the BootStrapper or the
 * whole App startup on the dispatcher. Afterwards it checks the dealer model, the module catalog,
 * the shell, isolated storage and the list of shown messages. Modules log their starts and cart
 * events in the static Started list, which WriteModulePackages clears. The dealer comes from the
 * icon's number unless a reorder supplies it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using dorteTro.Base.Tools;
using dorteTro.Infrastructure.Contracts.Events;
using dorteTro.Infrastructure.Contracts.Models;
using dorteTro.Tools;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using Xunit;

namespace dorteTro.Tests
{
    /// <summary>
    /// The program's start: App, StartLoader, BootStrapper, ShellViewModel, exit and errors.
    /// </summary>
    public class StartTests
    {
        /// <summary>
        /// Child elements for dealer 12's subdealer.xml; DealerNumber and Number together give
        /// "100-12".
        /// </summary>
        const string Dealer12 = "<DealerNumber>100</DealerNumber><Number>12</Number><Name>Foto Muster</Name><ContactCity>Berlin</ContactCity><AGBLink>https://shop.example/agb</AGBLink>";
        /// <summary>
        /// The catalog entry names the nested ModuleA, so Prism creates it from this test assembly.
        /// </summary>
        const string CatalogA = "<ModuleInfo ModuleName=\"A\" InitializationMode=\"WhenAvailable\" Ref=\"A.xap\" ModuleType=\"dorteTro.Tests.StartTests+ModuleA, dorteTro.Tests\" />";
        /// <summary>
        /// Shared by all tests; it keeps module starts and cart events in the order they happened.
        /// </summary>
        static readonly List<string> Started = new List<string>();

        /// <summary>The modules the catalogs name, as the server's packages would hold them.</summary>
        public class ImagingModul : IModule
        {
            public void Initialize() { Started.Add("ImagingModul"); }
        }

        public class ModuleA : IModule
        {
            [ImportingConstructor]
            public ModuleA(IEventAggregator events, SubDealerModel subdealer) { events.GetEvent<ShowCartEvent>().Subscribe(s => Started.Add("ShowCart " + subdealer.Thumbs.Count)); }
            public void Initialize() { Started.Add("A"); }
        }

        /// <summary>
        /// Clears the start log and gives A and the versioned imaging module a manifest in the
        /// client folder so their downloads succeed.
        /// </summary>
        static void WriteModulePackages()
        {
            Started.Clear();
            TestHost.Write("deploy.example/client/A.xap/AppManifest.xaml", "<Deployment />");
            TestHost.Write("deploy.example/client/dorteTro.Moduls.Imaging_2.0.xap/AppManifest.xaml", "<Deployment />");
        }

        /// <summary>BootStrapper with a window on its container.</summary>
        class ProbeBootStrapper : BootStrapper
        {
            public ProbeBootStrapper(SubDealerModel subdealer) : base(subdealer) { }
            /// <summary>
            /// Exposes the protected container so tests can pull the catalog, the shell view model
            /// and the aggregator from it.
            /// </summary>
            public CompositionContainer Exposed { get { return Container; } }
        }

        /// <summary>
        /// Creates an App so Application.Current exists, then fills dealer 12 through
        /// StartLoader.Init. The dealer package must already be written.
        /// </summary>
        static SubDealerModel LoadDealer()
        {
            new App();
            SubDealerModel subdealer = new SubDealerModel();
            subdealer.Data.SubDealerID = 12;
            TestHost.Pump(new StartLoader(subdealer).Init);
            return subdealer;
        }

        [Fact]
        public void StartLoader_fills_the_dealer_from_its_package()
        {
            TestHost.Reset();
            // The calculation is given in lower case, WithPickups as "true" and WithVouchers as
            // "True".
            TestHost.WritePackage(12, Dealer12, "<SettingValue><Name>ShippingCalculation</Name><Value>totalshippingcost</Value></SettingValue>"
                + "<SettingValue><Name>WithPickups</Name><Value>true</Value></SettingValue><SettingValue><Name>WithVouchers</Name><Value>True</Value></SettingValue>");
            // Extra files in dealer 12's package folder: pickups, billing countries and an icon
            // set.
            string p = "deploy.example/starters/12_online.zip/";
            TestHost.Write(p + "pickups.xml", "<Pickups><Pickup><ID>1</ID><Company>Mitte</Company></Pickup><Pickup><ID>2</ID><Company>Elbe</Company></Pickup></Pickups>");
            TestHost.Write(p + "BillingCountries.xml", "<Countries><BillingCountry><CountryCode>AT</CountryCode><ZipValidation>^\\d{4}$</ZipValidation></BillingCountry></Countries>");
            TestHost.Write(p + "iconset.zip/icon_lupe.png", "icon");
            new App();
            SubDealerModel subdealer = new SubDealerModel();
            subdealer.Data.SubDealerID = 12;
            bool done = false;
            StartLoader loader = new StartLoader(subdealer);
            loader.Done += (s, e) => done = true;

            TestHost.Pump(loader.Init);

            Assert.True(done);
            Assert.Equal("Foto Muster", subdealer.Data.Name);
            Assert.Equal("100-12", subdealer.Data.DealerNumber + "-" + subdealer.Data.SubDealerNumber);
            Assert.Equal("Berlin", subdealer.Adress.City);
            Assert.Equal("https://shop.example/agb", subdealer.Links["AGB"]);
            // 19.5 comes from the FullVAT element that WritePackage adds to every dealer.
            Assert.Equal(19.5m, subdealer.ProgramSettings.CurrentCountry.VatFull);
            Assert.Equal("EUR", subdealer.ProgramSettings.CurrentCurrency.Code);
            Assert.Equal("DE", subdealer.ProgramSettings.CurrentLanguage.Code);
            // The lower-case "totalshippingcost" still maps to TotalShippingCost.
            Assert.Equal(ShippingCostCalculationEnum.TotalShippingCost, subdealer.ProgramSettings.ShippingCalulation);
            Assert.True(subdealer.ProgramSettings.WithPickups);
            Assert.False(subdealer.ProgramSettings.WithVouchers); // only the exact text "true" counts
            Assert.Equal("https://backoffice.example/shop", subdealer.ProgramSettings.Value("ServiceURL"));
            // Names come from each pickup's Company, in file order.
            Assert.Equal(new[] { "Mitte", "Elbe" }, subdealer.Pickups.Select(x => x.Name));
            Assert.Equal("^\\d{4}$", subdealer.BillingCountries.Single().ZIPValidation);
            // The colors dictionary is merged first and the styles second.
            Assert.True(Application.Current.Resources.MergedDictionaries[0].ContainsKey("MainColor"));
            Assert.True(Application.Current.Resources.MergedDictionaries[1].ContainsKey("HeaderStyle"));
            // The icon set is stored in isolated storage under its package name.
            Assert.True(FileManager.FileExists("iconset.zip"));
            // The DE title's escaped entities come out as plain letters, and the loader has also
            // set the address models' translator, as LoadTexts does by hand.
            Assert.Equal("Grüße", Translator.Translate("Shop.Title"));
            Assert.Equal("PLZ falsch", AdressShippingModel.Translator.TranslationHelper("DorteTro.Messages.AdressModel.ZipInvalid"));
        }

        [Fact]
        public void StartLoader_defaults_to_cart_weight_and_fails_on_an_unknown_calculation()
        {
            TestHost.Reset();
            TestHost.WritePackage(12, Dealer12);
            // With no ShippingCalculation setting, cart weight is used.
            Assert.Equal(ShippingCostCalculationEnum.ByCartWeight, LoadDealer().ProgramSettings.ShippingCalulation);

            TestHost.Reset();
            // An unknown calculation stops loading: Done is never raised and a message naming the
            // value is shown.
            TestHost.WritePackage(12, Dealer12, "<SettingValue><Name>ShippingCalculation</Name><Value>ByMoon</Value></SettingValue>");
            new App();
            bool done = false;
            SubDealerModel subdealer = new SubDealerModel();
            subdealer.Data.SubDealerID = 12;
            StartLoader loader = new StartLoader(subdealer);
            loader.Done += (s, e) => done = true;
            TestHost.Pump(loader.Init);
            Assert.False(done);
            Assert.Contains(SilverlightHost.Shown, l => l.Contains("ByMoon"));
        }

        [Fact]
        public void An_inactive_dealer_is_told_and_sent_to_its_link_without_a_shell()
        {
            // The icon names dealer 13. Its not-active message is shown, then the same window
            // navigates to its link, and no shell is built.
            TestHost.Reset(iconDealer: 13);
            TestHost.WritePackage(13, "<NotActiveMessage>Geschlossen</NotActiveMessage><NotActiveLink>https://shop.example/closed</NotActiveLink>");

            App app = TestHost.StartApp();

            Assert.Equal(new[] { "MessageBox: Geschlossen", "Navigate: https://shop.example/closed (_self)" }, SilverlightHost.Shown);
            Assert.DoesNotContain(((Grid)app.RootVisual).Children, c => c is Shell);

            TestHost.Reset();
            // A link without a message does not close the shop: dealer 12 gets the shell as the
            // root grid's only child.
            TestHost.WritePackage(12, Dealer12 + "<NotActiveLink>https://shop.example/closed</NotActiveLink>");
            WriteModulePackages();
            app = TestHost.StartApp();
            Assert.Empty(SilverlightHost.Shown); // an active dealer stays in the shop
            Assert.IsType<Shell>(((Grid)app.RootVisual).Children.Single());
        }

        [Fact]
        public void BootStrapper_builds_the_catalog_for_the_dealer()
        {
            // The "modus=colors" query makes start-up store a colors_debug.xaml file.
            TestHost.Reset("modus=colors");
            // B depends on A and loads on demand.
            TestHost.WritePackage(12, Dealer12, catalog: CatalogA + "<ModuleInfo ModuleName=\"B\" Ref=\"B.xap\" InitializationMode=\"OnDemand\"><ModuleInfo.DependsOn><String>A</String></ModuleInfo.DependsOn></ModuleInfo>");
            SubDealerModel subdealer = LoadDealer();
            Application.Current.RootVisual = new Grid();
            ProbeBootStrapper bootstrapper = new ProbeBootStrapper(subdealer);

            TestHost.Pump(bootstrapper.Run);

            ModuleInfo[] modules = bootstrapper.Exposed.GetExportedValue<IModuleCatalog>().Modules.ToArray();
            // The catalog's modules come first, then ImagingModul and EditorsModul are added. Both
            // catalog modules gain an ImagingModul dependency, with B keeping A first, and their
            // refs get a "?time=" number. EditorsModul depends on ServiceModul.
            Assert.Equal(new[] { "A", "B", "ImagingModul", "EditorsModul" }, modules.Select(m => m.ModuleName));
            Assert.All(modules.Take(2), m => Assert.Contains("ImagingModul", m.DependsOn));
            Assert.Equal(new[] { "A" }, modules[1].DependsOn.Take(1));
            Assert.All(modules.Take(2), m => Assert.Matches(@"\.xap\?time=\d+$", m.Ref));
            Assert.Equal(new[] { "ServiceModul" }, modules[3].DependsOn);
            Assert.True(FileManager.FileExists("colors_debug.xaml"));

            // Without the query EditorsModul is left out. With the packages in place, ImagingModul
            // starts before A, which depends on it.
            TestHost.Reset();
            TestHost.WritePackage(12, Dealer12, catalog: CatalogA);
            WriteModulePackages();
            bootstrapper = new ProbeBootStrapper(LoadDealer());
            Application.Current.RootVisual = new Grid();
            Application.Current.Host.Source = new Uri("https://deploy.example/client/");
            TestHost.Pump(bootstrapper.Run);
            Assert.DoesNotContain(bootstrapper.Exposed.GetExportedValue<IModuleCatalog>().Modules, m => m.ModuleName == "EditorsModul");
            Assert.Equal(new[] { "ImagingModul", "A" }, Started);
        }

        [Fact]
        public void Reorder_takes_the_dealer_from_the_downloaded_order()
        {
            // reorder=7 fetches order 7 from the shop. The icon names dealer 99, which has no
            // package, so start-up only succeeds by taking dealer 12 from the order's Sender.
            TestHost.Reset("reorder=7", iconDealer: 99);
            TestHost.WritePackage(12, Dealer12, catalog: CatalogA);
            WriteModulePackages();
            // A long order arrives after the thumbnails: the two downloads run side by side.
            System.Threading.ThreadPool.SetMinThreads(4, 4);
            // Twenty million spaces of padding make the order download finish after the thumbnail
            // zip.
            TestHost.Write("shop.example/shop/orderxml/7", Serialisation.Serialize(new OrderHeaderModel { Sender = new SubDealerDataModel { SubDealerID = 12 } }) + new string(' ', 20000000));
            TestHost.Write("shop.example/shop/orderthumbs/7", TestHost.Zip(new Dictionary<string, byte[]> { { "thumb_1.jpg", new byte[1] } }));

            App app = TestHost.StartApp();

            Shell shell = (Shell)((Grid)app.RootVisual).Children.Single();
            Assert.IsType<ShellViewModel>(shell.DataContext);
            // The cart opens after both modules start, and its count of 1 shows the zip's
            // thumbnail was already with the dealer.
            Assert.Equal(new[] { "ImagingModul", "A", "ShowCart 1" }, Started);
        }

        [Fact]
        public void ShellViewModel_follows_loading_progress_and_busy_cursor()
        {
            TestHost.Reset();
            TestHost.WritePackage(12, Dealer12, catalog: CatalogA);
            WriteModulePackages();
            SubDealerModel subdealer = LoadDealer();
            Application app = Application.Current;
            app.RootVisual = new Grid();
            app.Host.Source = new Uri("https://deploy.example/client/");
            ProbeBootStrapper bootstrapper = new ProbeBootStrapper(subdealer);
            ShellViewModel vm = null;
            var percentages = new System.Collections.Generic.List<double>();

            TestHost.Pump(() =>
            {
                bootstrapper.Run();
                vm = bootstrapper.Exposed.GetExportedValue<ShellViewModel>();
                // The handler is attached in the same dispatcher pass as Run, so it catches the
                // progress reported while modules load.
                vm.PropertyChanged += (s, e) => { if (e.PropertyName == "Percentage") percentages.Add(vm.Percentage); };
            });

            // Progress passes 50 and ends at 100, where the bar hides and its text ends in ": 100
            // %".
            Assert.Contains(50, percentages);
            Assert.Equal(100, percentages.Last());
            Assert.EndsWith(": 100 %", vm.ModulName);
            Assert.Equal(Visibility.Collapsed, vm.Visible);
            IEventAggregator events = bootstrapper.Exposed.GetExportedValue<IEventAggregator>();
            // A progress event sets the percentage and the text and shows the bar again.
            TestHost.Pump(() => events.GetEvent<ProgressBarEvent>().Publish(new ProgressModel(40, "Lade Produkte")));
            Assert.Equal(40, vm.Percentage);
            Assert.Equal("Lade Produkte", vm.ModulName);
            Assert.Equal(Visibility.Visible, vm.Visible);
            // Cursor events take effect without pumping: busy gives the wait cursor, not busy the
            // arrow.
            events.GetEvent<ChangeCursorToBusyEvent>().Publish(true);
            Assert.Same(Cursors.Wait, vm.CurrentCursor);
            events.GetEvent<ChangeCursorToBusyEvent>().Publish(false);
            Assert.Same(Cursors.Arrow, vm.CurrentCursor);
        }

        [Fact]
        public void Downloaded_module_packages_are_stored_at_exit_under_their_file_name()
        {
            TestHost.Reset();
            TestHost.WritePackage(12, Dealer12, catalog: CatalogA);
            TestHost.Write("deploy.example/client/A.xap/AppManifest.xaml", "<Deployment />");

            App app = TestHost.StartApp();

            Assert.IsType<ShellViewModel>(((Shell)((Grid)app.RootVisual).Children.Single()).DataContext);
            // Downloaded packages wait in the static ModulStreams under their ref, time query
            // included, and nothing is stored before exit.
            Assert.Matches(@"^A\.xap\?time=\d+$", SubDealerModel.ModulStreams.Keys.Single());
            Assert.False(FileManager.FileExists("A.xap"));
            // On exit each stream is written to isolated storage under the name before the "?",
            // and the map is emptied.
            app.RaiseExit();
            Assert.True(FileManager.FileExists("A.xap"));
            Assert.Empty(SubDealerModel.ModulStreams);
        }

        [Fact]
        public void An_unhandled_error_is_logged_posted_shown_and_handled()
        {
            TestHost.Reset();
            App app = new App();
            Exception error;
            // Throwing and catching gives the exception a real stack trace.
            try { throw new InvalidOperationException("kaputt"); }
            catch (Exception e) { error = e; }
            bool handled = false;

            // The pump lets the logging, posting and message box finish before the checks.
            TestHost.Pump(() => handled = app.RaiseUnhandledException(error));

            Assert.True(handled);
            // One ERRORLOG_ file goes to isolated storage, the message is posted to the server's
            // error log path, and it is shown in a message box.
            string log = TestHost.StoredFiles().Single(f => f.StartsWith("ERRORLOG_"));
            Assert.StartsWith("-: kaputt", new System.IO.StreamReader(FileManager.GetFileStream(log)).ReadToEnd());
            Assert.StartsWith("kaputt", TestHost.Read("errorlog.example/shop/logerror"));
            Assert.Equal("MessageBox: kaputt", SilverlightHost.Shown.Single());
        }
    }
}
