using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interactivity;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Xml.Linq;
using dorteTro.Base;
using dorteTro.Behaviours;
using dorteTro.Controls;
using dorteTro.Infrastructure.Contracts.Models;
using dorteTro.Infrastructure.Contracts.ServiceContracts;
using dorteTro.Tools;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Xunit;

namespace dorteTro.Tests
{
    /// <summary>
    /// The library the modules call: BaseController, tools and controls.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Counts constructions in the static Created so a test can tell how many views
        /// BaseController really built; the test sets it to zero before use.
        /// </summary>
        public class CountedView
        {
            public static int Created;
            public CountedView() { Created++; }
            public object ViewModel { get; set; }
        }

        /// <summary>
        /// Switches the current culture and gives Translator a dealer whose config package holds
        /// only texts.xml, so later lookups read TestHost.Texts in that culture.
        /// </summary>
        static void LoadTexts(string culture)
        {
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            Translator.subdealer = new SubDealerModel { ConfigStream = TestHost.Package("texts.xml", TestHost.Texts) };
        }

        [Fact]
        public void BaseController_places_views_and_clears_them_when_another_context_takes_over()
        {
            TestHost.Reset();
            new App();
            EventAggregator events = new EventAggregator();
            RegionManager regions = new RegionManager();
            Region main = new Region { Name = "Main" };
            regions.Regions.Add(main);
            // Both controllers share one region manager and one event aggregator but stand for
            // different contexts, Products and Cart.
            BaseController products = new BaseController(null, regions, events, ContextMode.Products);
            BaseController cart = new BaseController(null, regions, events, ContextMode.Cart);
            object vm = new object();
            CountedView.Created = 0;

            // Three registrations, two of them under the same name List, must leave exactly two
            // CountedView instances; the List view carries vm as its ViewModel and is active in
            // Main.
            products.RegisterView("Main", "List", typeof(CountedView), vm);
            products.RegisterView("Main", "List", typeof(CountedView), vm);
            products.RegisterView("Main", "Header", typeof(CountedView), null, true);

            CountedView list = (CountedView)main.GetView("List");
            Assert.Equal(2, CountedView.Created);
            Assert.Same(vm, list.ViewModel);
            Assert.Contains(list, main.ActiveViews);
            products.RemoveView("List");
            Assert.Null(main.GetView("List"));

            // After List is registered again, a registration by the Cart controller must clear the
            // Products view List, while Header, registered with the final true argument, stays in
            // the region.
            products.RegisterView("Main", "List", typeof(CountedView), null);
            cart.RegisterView("Main", "Cart", typeof(CountedView), null);
            Assert.Null(main.GetView("List"));
            Assert.NotNull(main.GetView("Header"));
            Assert.NotNull(main.GetView("Cart"));

            // An unknown region name must not throw; the host log must instead hold a line naming
            // it.
            cart.RegisterView("Nowhere", "X", typeof(CountedView), null);
            Assert.Contains(SilverlightHost.Shown, l => l.Contains("Nowhere"));
        }

        [Fact]
        public void Translator_uses_the_language_block_or_DE_and_lists_unknown_keys_once()
        {
            // Lookup ignores surrounding spaces and case, and the ITranslatorService helper gives
            // the same text.
            LoadTexts("en-US");
            Assert.Equal("Size", Translator.Translate(" shop.title "));
            Assert.Equal("Size", ((ITranslatorService)new Translator()).TranslationHelper("Shop.Title"));
            // An unknown key yields the given default, or else the key itself; each unknown key is
            // listed once, upper-cased, in first-seen order, even when asked for twice.
            Assert.Equal("Start", Translator.Translate("Shop.Unknown", "Start"));
            Assert.Equal("Shop.Other", Translator.Translate("Shop.Other"));
            Translator.Translate("Shop.Other");
            Assert.Equal(new[] { "SHOP.UNKNOWN", "SHOP.OTHER" }, Translator.WordsNotFound.Keys);

            // Reloading for fr-FR expects the German text and must leave WordsNotFound empty.
            LoadTexts("fr-FR");
            Assert.Equal("Grüße", Translator.Translate("Shop.Title"));
            Assert.Empty(Translator.WordsNotFound);
        }

        [Fact]
        public void FileManager_and_Resources_keep_files_under_upper_case_names()
        {
            TestHost.Reset();
            // The names differ only in case, so both calls address NOTES.TXT; the read must still
            // give one, so the second save leaves the stored content in place.
            FileManager.SaveString("notes.txt", "one");
            FileManager.SaveString("Notes.TXT", "two");
            FileManager.SaveBytes("photo.jpg", new byte[] { 1 });
            Assert.True(FileManager.FileExists("NOTES.txt"));
            Assert.Equal("one", new StreamReader(FileManager.GetMemoryStream("notes.txt")).ReadToEnd());
            // Only the jpg counts as an image and is listed under its upper-case name; deleting
            // images must keep the text file.
            Assert.Equal(new[] { "PHOTO.JPG" }, FileManager.GetImagesFiles());
            FileManager.DeleteAllImages();
            Assert.False(FileManager.FileExists("photo.jpg"));
            Assert.True(FileManager.FileExists("notes.txt"));
            FileManager.SaveSetting("Dealer", "12");
            Assert.Equal("12", FileManager.RestoreSetting("Dealer"));
            // A setting never saved reads as an empty string, not null.
            Assert.Equal("", FileManager.RestoreSetting("Missing"));

            // Reading from a dealer package matches the entry name without regard to case and also
            // stores it as STYLES.XAML, which a dealer without a package then receives.
            SubDealerModel online = new SubDealerModel { ConfigStream = TestHost.Package("styles.xaml", "<styles />") };
            Assert.Equal("<styles />", dorteTro.Tools.Resources.GetStream(online, "Styles.xaml").ReadToEnd());
            Assert.True(FileManager.FileExists("STYLES.XAML"));
            Assert.Equal("<styles />", dorteTro.Tools.Resources.GetStream(new SubDealerModel(), "styles.xaml").ReadToEnd());
            FileManager.SaveString("pickups.xml", "<Pickups />");
            Assert.Equal("<Pickups />", dorteTro.Tools.Resources.GetStream(online, "pickups.xml").ReadToEnd()); // not in the package: the stored copy
        }

        [Fact]
        public void Serialisation_brings_an_order_back_equal()
        {
            TestHost.Reset();
            OrderHeaderModel order = new OrderHeaderModel { ID = "5", Sender = new SubDealerDataModel { SubDealerID = 12, Name = "Foto" } };
            order.Values.SaveString("Note", "Bitte schnell");
            order.Values.SaveObject("Count", 3);
            order.BillingAdress.FirstName = "Eva";
            order.BillingAdress.Email = "eva@example.de";
            order.BillingAdress.PossibleCountries = new List<Country>();
            OrderModel sub = new OrderModel { Comment = "Matt", AdditionalFees = new ObservableCollection<AdditionalFee>() };
            sub.ShippingAddress.PossibleCountries = new List<Country>();
            OrderPositionModel position = new OrderPositionModel { Product = new ProductModel { ID = "P1", IsImageProduct = true } };
            position.Images.Add(new ProductImage(new ImageData { OriginalWidth = 4000, OriginalHeight = 3000 }) { Amount = 2, Crop = new Rect(1, 2, 3, 4) });
            sub.Positions.Add(position);
            order.Orders.Add(sub);
            // The round trip is checked by serialising the copy again and comparing the XML text,
            // so every field written must survive Deserialize.
            string xml = Serialisation.Serialize(order);

            OrderHeaderModel back = (OrderHeaderModel)Serialisation.Deserialize(typeof(OrderHeaderModel), xml);

            Assert.Equal(xml, Serialisation.Serialize(back));
            Assert.Equal(3, back.Values.GetInt("Count"));
            // back.Positions must reach the position held inside the sub-order, and the crop Rect
            // keeps its height of 4.
            Assert.Equal(4, back.Positions.Single().Images.Single().Crop.Height);
            // Storing twice under one name must leave the second object, unlike
            // FileManager.SaveString above, which keeps the first content.
            Serialisation.StoreObject("order.xml", new OrderHeaderModel());
            Serialisation.StoreObject("order.xml", order);
            Assert.Equal(xml, Serialisation.Serialize(Serialisation.ReStoreObject("order.xml", typeof(OrderHeaderModel))));
            // An empty string deserialises to null instead of throwing.
            Assert.Null(Serialisation.Deserialize(typeof(OrderHeaderModel), ""));
        }

        [Fact]
        public void Conversions_payments_and_file_names()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            XElement node = XElement.Parse("<n><A>7</A><B>x</B><C>1.5</C><D>2,5</D></n>");
            // A missing node reads as an empty string and a non-numeric one as 0.
            Assert.Equal("", XMLConversion.GetStringValueFromNode(node, "Z"));
            Assert.Equal(7, XMLConversion.GetIntValueFromNode(node, "A"));
            Assert.Equal(0, XMLConversion.GetIntValueFromNode(node, "B"));
            // Under de-DE the comma is the decimal separator: the OLD reader must still read 1.5
            // with a point from C, while GetDecimalValueFromNode reads 2,5 from D as 2.5.
            Assert.Equal(1.5m, XMLConversion.GetDecimalValueFromNodeOLD(node, "C"));
            Assert.Equal(2.5m, XMLConversion.GetDecimalValueFromNode(node, "D"));
            Assert.Equal(1.5, XMLConversion.GetDoubleValueFromNode(node, "C"));

            Assert.Equal(1181, MeasureConversion.GetPixelFrom_mm(100));
            SizeRange s100 = new SizeRange { MinValue = 100, MaxValue = 100 }, s150 = new SizeRange { MinValue = 150, MaxValue = 150 };
            // With a 100 by 100 format on a 3000 by 2000 image and false, the square takes the
            // full width 3000 and overhangs by (2000 - 3000) / 2 = -500 at the top; with true it
            // fits the height 2000 and is centred at (3000 - 2000) / 2 = 500.
            Assert.Equal(new Rect(0, -500, 3000, 3000), MeasureConversion.CalcRectInternally(s100, s100, 3000, 2000, false, false));
            Assert.Equal(new Rect(500, 0, 2000, 2000), MeasureConversion.CalcRectInternally(s100, s100, 3000, 2000, true, false));
            // A 100 by 150 format fitted to the height gives a width of 2000 * 100 / 150 = 1333 at
            // x = (3000 - 1333) / 2 = 833; with the last argument true the whole image comes back.
            Assert.Equal(new Rect(833, 0, 1333, 2000), MeasureConversion.CalcRectInternally(s100, s150, 3000, 2000, true, false));
            Assert.Equal(new Rect(0, 0, 3000, 2000), MeasureConversion.CalcRectInternally(s100, s150, 3000, 2000, true, true));

            LoadTexts("en-US");
            ObservableCollection<PaymentMethod> methods = new ObservableCollection<PaymentMethod>();
            // A second Nachnahme entry is dropped, its fee of 5.00 EUR appears in the name, and a
            // zero fee leaves the plain name Invoice.
            methods.AddPayment(PaymentMethodType.Nachnahme, 5.00m, "EUR").AddPayment(PaymentMethodType.Nachnahme, 9m, "EUR").AddPayment(PaymentMethodType.Invoice, 0m, "EUR");
            Assert.Equal(new[] { "Nachnahme mit 5.00 EUR Gebühr", "Invoice" }, methods.Select(m => m.Name));
            methods.Add(new PaymentMethod(PaymentMethodType.Invoice, "second"));
            // With two Invoice entries in the list, removal must leave the later one, named
            // second.
            methods.RemovePayment(PaymentMethodType.Invoice);
            Assert.Equal("second", methods.Last().Name);

            // Both the space and the ä become underscores.
            Assert.Equal("Bild__.png", FileNameCorrection.CorrectFileName("Bild ä.png"));
        }

        [Fact]
        public void ResourceImages_reads_icons_from_the_stored_icon_set()
        {
            TestHost.Reset();
            Assert.Equal(0, new ResourceImages().icon_lupe.PixelWidth); // no icon set stored: nothing is cached
            // The icon set is a zip stored as iconset.zip; a ResourceImages created after storing
            // it reads icon_lupe from the zip as a 16 by 8 image.
            FileManager.SaveBytes("iconset.zip", TestHost.Zip(new Dictionary<string, byte[]> { { "icon_lupe.png", TestHost.Png(16, 8) } }));
            ResourceImages images = new ResourceImages();

            Assert.Equal(16, images.icon_lupe.PixelWidth);
            // GetImage by name returns the same cached instance as the property, and an icon
            // missing from the zip gives a zero-width image.
            Assert.Same(images.icon_lupe, images.GetImage("icon_lupe"));
            Assert.Equal(0, images.icon_zahnrad.PixelWidth);
        }

        [Fact]
        public void Controls_translate_split_lines_and_take_cached_images()
        {
            TestHost.Reset();
            LoadTexts("en-US");
            ExtendedTextBlock block = new ExtendedTextBlock { Content = new TextBlock() };
            // The marker /n splits the text into Runs, each followed by a non-Run inline; setting
            // it again replaces the inlines instead of adding to them, and text without /n goes
            // straight to Text.
            block.MultiLine = "a/nb";
            Assert.Equal(new[] { "a", null, "b", null }, ((TextBlock)block.Content).Inlines.Select(i => i is Run ? ((Run)i).Text : null));
            block.MultiLine = "c/nd";
            Assert.Equal(new[] { "c", null, "d", null }, ((TextBlock)block.Content).Inlines.Select(i => i is Run ? ((Run)i).Text : null));
            block.MultiLine = "plain";
            Assert.Equal("plain", ((TextBlock)block.Content).Text);

            // Message translates both the text and the title; text that is no key, such as {0}
            // Bilder, is shown as given.
            Message message = new Message(() => { }, "Shop.Title", "Shop.Title");
            Assert.Equal("Size", message.TextMessage.Text);
            Assert.Equal("Size", message.Title);
            Assert.Equal("{0} Bilder", new Message(() => { }, "{0} Bilder").TextMessage.Text);
            // Angle is carried by a RotateTransform set as the RenderTransform.
            Assert.Equal(30, ((RotateTransform)new AdornerRect { Angle = 30 }.RenderTransform).Angle);

            TextBlock title = new TextBlock { Text = "Shop.Title" };
            // Setting the style behaviours attaches exactly one TranslationTextBehavior, which
            // translates the Text already present.
            StylizedBehaviors.SetBehaviors(title, new StylizedBehaviorCollection());
            Assert.IsType<TranslationTextBehavior>(Interaction.GetBehaviors(title).Single());
            Assert.Equal("Size", title.Text);

            // The cache file takes the last address segment with .cache in place of .png, so
            // p1.png is read from p1.cache.
            FileManager.SaveBytes("p1.cache", TestHost.Png(4, 2));
            OfflineImage image = new OfflineImage { Location = "https://deploy-storage.example/resources/p1.png" };
            Assert.Equal(2, ((BitmapImage)image.image.Source).PixelHeight);
            // Bytes that are no image give an empty BitmapImage, and the cache file is deleted.
            FileManager.SaveBytes("p2.cache", System.Text.Encoding.UTF8.GetBytes("kein Bild"));
            image = new OfflineImage { Location = "https://deploy-storage.example/resources/p2.png" };
            Assert.Equal(0, ((BitmapImage)image.image.Source).PixelHeight);
            Assert.False(FileManager.FileExists("p2.cache"));

            // A failed download of an address without extension frees it for the next control.
            TestHost.Pump(() => image = new OfflineImage { Location = "https://deploy.example/images/p3" });
            Assert.Null(image.image.Source);
            // Once TestHost.Write has put an image at that address, the next control downloads it.
            TestHost.Write("deploy.example/images/p3", TestHost.Png(4, 3));
            TestHost.Pump(() => image = new OfflineImage { Location = "https://deploy.example/images/p3" });
            Assert.Equal(3, ((BitmapImage)image.image.Source).PixelHeight);
        }
    }
}
