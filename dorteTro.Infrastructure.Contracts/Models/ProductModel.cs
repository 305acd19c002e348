/*
 * Holds a product's catalogue data (sizes, tiered prices, VAT class, DPI thresholds, shipping data
 * and many flags) and adds helpers that read its sizes and copy untyped sequences into typed
 * collections. The constructor sets the five Property strings to empty and creates RelatedProducts
 * and both size ranges, so none of these is null on a new object, but Prices is left null. Members
 * marked XmlIgnore, the commands and SameDesigner, are dropped by XmlSerializer and must be set
 * again after loading.
 */
using System.ComponentModel;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Xml.Serialization;
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;


namespace dorteTro.Infrastructure.Contracts.Models
{
    public class ProductModel : BaseClass,IProductModel
    {
        public ProductModel()
        {
                Property1 = "";
                Property2 = "";
                Property3 =  "";
                Property4 =  "";
                Property5 = "";
                RelatedProducts = new ObservableCollection<string>();

                // Both ranges start at 0 to 0, so the Width() and Height() helpers return 0 until
                // a range is filled.
                Width = new SizeRange();
                Height = new SizeRange();

        }
        public string ID { get; set; }
        public string Name { get; set; }
        public string Format { get; set; }
        public SizeRange Width { get; set; }
        public SizeRange Height { get; set; }
        /// <summary>
        /// Null until assigned. ProductPricesModel.Price falls back to this object's Price when no
        /// tier applies.
        /// </summary>
        public ProductPricesModel Prices { get; set; }
        public VatEnum VATType { get; set; }
        /// <summary>
        /// Base price, returned by tier lookup when no tier in Prices has a MinAmount at or below
        /// the ordered amount.
        /// </summary>
        public decimal Price { get; set; }
        public string PriceText { get; set; }
        public string ShortName { get; set; }
        public double DPIforProduction { get; set; }
        public double DPIPercentageYellow { get; set; }
        public double DPIPercentageRed { get; set; }
        public string TopCategory { get; set; }
        public string MainCategory { get; set; }
        public string SubCategory { get; set; }
        public string Property1 { get; set; }
        public string Property2 { get; set; }
        public string Property3 { get; set; }
        public string Property4 { get; set; }
        public string Property5 { get; set; }
        public bool New { get; set; }
        public bool Featured { get; set; }
        public bool TopProduct { get; set; }
        public int SortOrder { get; set; }
        public bool RelatedProduct { get; set; }
        public string ImageSourcePath { get; set; }
        public string ProductionPlace { get; set; }
        public string ProducerKey { get; set; }
        public int MaximumOrderAmount { get; set; }
        public int WarningOrderAmount { get; set; }
        public double ShippingDimension { get; set; }
        public double ShippingWeight { get; set; }
        public int ShippingDaysFrom { get; set; }
        public int ShippingDaysUntil { get; set; }
        public bool IsImageProduct { get; set; }
        public bool IsMultipleImagesProduct { get; set; }
        public bool EmbeddImageOnProduct { get; set; }
        public bool ComputeSameProductsInCart { get; set; }
        public bool CanBeTurned { get; set; }
        public bool ShouldBeClientOptimized { get; set; }
        public bool ShowCutInClient { get; set; }
        public bool WithComment { get; set; }
        public double CutPercentage { get; set; }
        public string MeasureSingle { get; set; }
        public string MeasurePlural { get; set; }
        public ObservableCollection<string> RelatedProducts { get; set; }
        /// <summary>
        /// These two implement IProductModel, so the spelling Heigth must stay identical to the
        /// interface member.
        /// </summary>
        public double OrderedWidth { get; set; }
        public double OrderedHeigth { get; set; }
        public decimal OldPrice { get; set; }
        public string Description { get; set; }
        public string ItemTemplate { get; set; }
        public string InfoImageSourcePath { get; set; }
        public string FunImageSourcePath { get; set; }
        public string InfoLink { get; set; }
        public string ProducerNr { get; set; }
        [XmlIgnore]
        public bool SameDesigner { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductModel> SelectedCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductModel> Add2CartCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductModel> EditCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductModel> ShowInfoCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductModel> Navigate2InfoCommand { get; set; }
        public string DesignerModule { get; set; }
    }
    /// <summary>
    /// Size readers for ProductModel, plus converters that copy any non-generic sequence into a
    /// typed collection.
    /// </summary>
    public static class ProductExtensions
    {
        /// <summary>
        /// The product's width is taken as the lower bound of its width range.
        /// </summary>
        public static double Width(this ProductModel product)
        {
            return product.Width.MinValue;
        }
        public static double Height(this ProductModel product)
        {
            return product.Height.MinValue;
        }
        /// <summary>
        /// Divides by 10 and rounds to two decimals before appending " cm", so a MinValue of
        /// 1234.567 gives 123.4567 and shows as "123.46 cm". Convert.ToString uses the current
        /// culture, so the decimal separator may be a comma.
        /// </summary>
        public static string DisplayWidth(this ProductModel product)
        {
            return Convert.ToString(Math.Round((Width(product)/10), 2)) + " cm";
        }
        /// <summary>
        /// Same conversion as DisplayWidth, applied to the minimum of the height range.
        /// </summary>
        public static string DisplayHeight(this ProductModel product)
        {
            return Convert.ToString(Math.Round((Height(product)/10), 2)) + " cm";
        }
        /// <summary>
        /// Casts each element to ProductModel as it is added. An element of another type throws
        /// InvalidCastException, null elements pass the cast and are added as null, and a null
        /// source throws when enumerated.
        /// </summary>
        public static ProductsModel ToProductsModel(this IEnumerable source)
        {
            ProductsModel result = new ProductsModel();
            foreach (ProductModel product in source)
                result.Add(product);
            return result;
        }
        /// <summary>
        /// Same copy-with-cast pattern as ToProductsModel, putting ImageGroup items into a new
        /// observable collection.
        /// </summary>
        public static ObservableCollection<ImageGroup> ToImageGroupList(this IEnumerable source)
        {
            ObservableCollection<ImageGroup> result = new ObservableCollection<ImageGroup>();
            foreach (ImageGroup imagegroup in source)
                result.Add(imagegroup);
            return result;
        }
        /// <summary>
        /// Same copy-with-cast pattern, producing a ProductMenusModel from ProductMenuModel items.
        /// </summary>
        public static ProductMenusModel ToProductMenusModel(this IEnumerable source)
        {
            ProductMenusModel result = new ProductMenusModel();
            foreach (ProductMenuModel productmenu in source)
                result.Add(productmenu);
            return result;
        }
        /// <summary>
        /// Same copy-with-cast pattern, putting ImageData items into a new observable collection.
        /// </summary>
        public static ObservableCollection<ImageData> ToImageList(this IEnumerable source)
        {
            ObservableCollection<ImageData> result = new ObservableCollection<ImageData>();
            foreach (ImageData image in source)
                result.Add(image);
            return result;
        }
    } 
}
