/*
 * Checks the model rules the modules rely on by building models in memory and asserting what their
 * computed properties return. Address validation needs the German texts loaded first, because its
 * messages come through a shared static translator. The order tests attach a SubDealerModel with
 * pickups and settings to an OrderModel, then watch the filters, the shipping choice and the
 * visibilities follow each change. The last tests pin down price tiers, amounts, rotated image
 * sizes and the fallbacks of PropertyBag and the program settings.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using dorteTro.Infrastructure.Contracts.Models;
using dorteTro.Tools;
using Xunit;

namespace dorteTro.Tests
{
    /// <summary>
    /// The models' rules that the modules rest on.
    /// </summary>
    public class ModelRuleTests
    {
        /// <summary>
        /// Its ZIP rule accepts exactly five digits, so "123" and "1" fail and "10115" passes.
        /// </summary>
        static readonly Country Germany = new Country("DE", "Deutschland", @"^\d{5}$");

        /// <summary>
        /// Sets the culture to de-DE before the Translator is built so the DE section of the texts
        /// is used, and puts the translator where every address validation reads its messages. It
        /// must run before any validation.
        /// </summary>
        static void LoadTexts()
        {
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Translator.subdealer = new SubDealerModel { ConfigStream = TestHost.Package("texts.xml", TestHost.Texts) };
            AdressShippingModel.Translator = new Translator();
        }

        [Fact]
        public void Address_validation_reports_missing_and_invalid_fields_from_the_texts()
        {
            LoadTexts();
            AdressBillingModel billing = new AdressBillingModel { SurName = "Muster", Street = "Weg 1", City = "Berlin", ZIP = "123", Country = Germany, Email = "eva@example.s", Phone = "1" };
            // Until the billing model's own TotalError has run, neither the indexer nor the
            // shipping base's TotalError reports anything, even though several fields are wrong.
            Assert.Equal("", billing["ZIP"]);
            Assert.Equal("", ((AdressShippingModel)billing).TotalError());

            // The billing TotalError reports every fault, one per line in field order: missing
            // first name, "123" failing the five-digit rule, and an e-mail with a one-letter
            // ending. From then on the indexer reports as well.
            Assert.Equal("Vorname fehlt\nPLZ falsch\nE-Mail falsch", billing.TotalError());
            Assert.Equal("PLZ falsch", billing["ZIP"]);
            billing.ZIP = "10115";
            billing.Email = "eva@example.shop";
            Assert.Equal("", billing["ZIP"] + billing["Email"]);
            // An empty e-mail counts as invalid, not as missing.
            billing.Email = "";
            Assert.Equal("E-Mail falsch", billing["Email"]);
            // Without a country there is no ZIP rule, so any non-empty ZIP passes. A null ZIP is
            // missing, and since the texts hold no entry for that ID, the ID itself comes back.
            billing.Country = null;
            billing.ZIP = "x";
            Assert.Equal("", billing["ZIP"]);
            billing.ZIP = null;
            Assert.Equal("DorteTro.Messages.AdressModel.ZipMissing", billing["ZIP"]);

            // With ShouldValidate set, a shipping model checks surname, street, ZIP and city but
            // not e-mail. Untranslated IDs appear unchanged next to translated ones.
            AdressShippingModel shipping = new AdressShippingModel { ShouldValidate = true, FirstName = "Eva", ZIP = "1", Country = Germany };
            Assert.Equal("DorteTro.Messages.AdressModel.SurNameMissing\nDorteTro.Messages.AdressModel.StreetMissing\nPLZ falsch\nDorteTro.Messages.AdressModel.CityMissing", shipping.TotalError());
        }

        [Fact]
        public void Order_shipping_rules_pickup_filter_and_visibilities()
        {
            ShippingType homeDe = new ShippingType(ShippingTypeEnum.home, "Post", 4m, "post", "DE", "Deutschland");
            ShippingType shopDe = new ShippingType(ShippingTypeEnum.shop, "Laden", 0m, "shop", "DE", "Deutschland");
            ShippingType expressAt = new ShippingType(ShippingTypeEnum.express, "Express", 9m, "express", "AT", "Österreich");
            // Both German types now share one Country instance, so with the Austrian express type
            // the shipping address is expected to offer two countries.
            shopDe.Country = homeDe.Country;
            SubDealerModel subdealer = new SubDealerModel();
            subdealer.Pickups.Add(new Pickup { Company = "Foto Mitte", Street = "Hauptstrasse 1", Zip = "10115", City = "Berlin" });
            subdealer.Pickups.Add(new Pickup { Company = "Foto Elbe", Street = "Elbufer 7", Zip = "20095", City = "Hamburg" });
            OrderModel order = new OrderModel { subdealer = subdealer };
            order.PossibleShippingTypes.Add(shopDe);
            order.PossibleShippingTypes.Add(expressAt);
            order.PossibleShippingTypes.Add(homeDe);

            // Adding the dealer later applies the ZIP filter set earlier; "200" keeps only the
            // pickup with ZIP 20095. A pickup's Name shows its Company.
            OrderModel early = new OrderModel { FilterZip = "200" }; // filtered before its dealer is known
            Assert.Null(early.Pickups);
            early.subdealer = subdealer;
            Assert.Equal(new[] { "Foto Elbe" }, early.Pickups.Cast<Pickup>().Select(p => p.Name));

            // Pickups stay hidden until the home type is chosen, which also becomes the order's
            // ShippingType.
            Assert.Equal(Visibility.Collapsed, order.PickupsVisibility);
            order.HomeShopType = homeDe;
            Assert.Same(homeDe, order.ShippingType);
            Assert.Equal(Visibility.Visible, order.PickupsVisibility);
            Assert.Equal(2, order.ShippingAddress.PossibleCountries.Count);
            // Choosing the shop type moves ShippingType to the express entry, not to the shop
            // type.
            order.HomeShopType = shopDe;
            Assert.Same(expressAt, order.ShippingType);
            // A new DE instance, not the shared one, still selects both German types in insertion
            // order and drops the AT one.
            order.ShippingAddress.Country = new Country("DE", "Deutschland");
            Assert.Equal(new[] { shopDe, homeDe }, order.DisplayShippingTypes);

            // Filters match regardless of case anywhere in the field ("berl" in Berlin, "UFER" in
            // the street), null removes a filter, and all set filters must hold together: name and
            // street keep the Hamburg pickup, but ZIP "101" then leaves none.
            order.FilterCity = "berl";
            Assert.Equal(new[] { "Foto Mitte" }, order.Pickups.Cast<Pickup>().Select(p => p.Name));
            order.FilterCity = null;
            order.FilterName = "elbe";
            order.FilterStreet = "UFER";
            Assert.Equal(new[] { "Foto Elbe" }, order.Pickups.Cast<Pickup>().Select(p => p.Name));
            order.FilterZip = "101";
            Assert.Empty(order.Pickups);

            // The comment field shows once any position's product wants a comment. Index printing
            // follows the dealer setting as it is when read, so a later change is seen.
            Assert.Equal(Visibility.Collapsed, order.CommentVisibility);
            order.Positions.Add(new OrderPositionModel { Product = new ProductModel { WithComment = true, TopCategory = "5" } });
            Assert.Equal(Visibility.Visible, order.CommentVisibility);
            Assert.Equal(Visibility.Collapsed, order.IndexPrintVisibility);
            subdealer.ProgramSettings.WithIndexPrint = true;
            Assert.Equal(Visibility.Visible, order.IndexPrintVisibility);
        }

        [Fact]
        public void Order_header_positions_shipping_orders_and_shipping_type_equality()
        {
            ShippingType home = new ShippingType(ShippingTypeEnum.home, "Post", 4m, "post", "DE", "Deutschland");
            OrderHeaderModel header = new OrderHeaderModel();
            OrderModel first = new OrderModel { HomeShopType = home };
            first.Positions.Add(new OrderPositionModel());
            first.Positions.Add(new OrderPositionModel());
            OrderModel second = new OrderModel { HomeShopType = new ShippingType(ShippingTypeEnum.shop, "Laden", "shop") };
            second.Positions.Add(new OrderPositionModel());
            header.Orders.Add(first);
            header.Orders.Add(second);

            // Header positions collect the positions of all orders (2 + 1 = 3). ShippingOrders
            // keeps only the order with a home type.
            Assert.Equal(3, header.Positions.Count);
            Assert.Equal(new[] { first }, header.ShippingOrders);
            // Equality ignores name and country but not price: different name and country still
            // match, a price of 5 instead of 4 does not.
            Assert.True(home.Equals(new ShippingType(ShippingTypeEnum.home, "Andere", 4m, "post", "AT", "Österreich")));
            Assert.False(home.Equals(new ShippingType(ShippingTypeEnum.home, "Post", 5m, "post", "DE", "Deutschland")));
        }

        [Fact]
        public void Prices_amounts_image_sizes_and_values()
        {
            ProductModel product = new ProductModel { Price = 9m, Prices = new ProductPricesModel { Prices = new List<ProductPriceModel> { new ProductPriceModel(1, 5m), new ProductPriceModel(10, 4m), new ProductPriceModel(50, 3m) } } };
            // Tiers start at 1, 10 and 50 pieces. 12 pieces fall in the 10 tier for 4, while 0 is
            // below every tier and falls back to the product's own 9. The minimum is the cheapest
            // tier, 3.
            Assert.Equal(4m, product.Prices.Price(12, product));
            Assert.Equal(9m, product.Prices.Price(0, product));
            Assert.Equal(3m, product.Prices.MinimumPrice);

            // For a plain product the amount is AmountPerPiece, 7. For an image product it is the
            // sum of the image amounts, 2 + 3 = 5.
            OrderPositionModel position = new OrderPositionModel { Product = product, AmountPerPiece = 7 };
            position.Images.Add(new ProductImage { Amount = 2 });
            position.Images.Add(new ProductImage { Amount = 3 });
            Assert.Equal(7, position.Amount);
            product.IsImageProduct = true;
            Assert.Equal(5, position.Amount);

            // -270 degrees turns like 90, so the 4000 x 3000 original reports 3000 x 4000. At 180
            // the sides stay as they are.
            ProductImage image = new ProductImage(new ImageData { OriginalWidth = 4000, OriginalHeight = 3000 }) { Angle = -270 };
            Assert.Equal(new[] { 3000.0, 4000.0 }, new[] { image.RealWidth, image.RealHeight });
            image.Angle = 180;
            Assert.Equal(new[] { 4000.0, 3000.0 }, new[] { image.RealWidth, image.RealHeight });

            // "True" is read back as a bool and as lower-case "true". "x1" reads as 0, and both a
            // null value and an absent key read as an empty string.
            PropertyBag bag = new PropertyBag();
            bag.SaveString("Flag", "True");
            bag.SaveObject("Amount", "x1");
            bag.SaveObject("Empty", null);
            Assert.True(bag.GetBool("Flag"));
            Assert.Equal("true", bag.GetString("Flag"));
            Assert.Equal(0, bag.GetInt("Amount"));
            Assert.Equal("", bag.GetString("Empty") + bag.GetString("Missing"));

            // A second AddValue under the same name replaces the first. An unknown name reads as
            // an empty string.
            ProgramSettingsModel settings = new ProgramSettingsModel();
            settings.AddValue("ServiceURL", "a");
            settings.AddValue("ServiceURL", "b");
            Assert.Equal("b", settings.Value("ServiceURL"));
            Assert.Equal("", settings.Value("Missing"));
        }
    }
}
