/*
 * Holds one order line for data binding and XML serialization: the product, its images, the
 * amount, price values with their display texts, view-mode visibilities and commands. The price,
 * price-text and detail-visibility setters raise PropertyChanged with their own property name so
 * bound views refresh. The ViewMode setter instead announces the two visibility properties derived
 * from it. Amount is worked out on each read, from the images or from the per-piece count
 * depending on the product. Commands and visibilities carry XmlIgnore, so they are left out of the
 * serialized form.
 */
using System.Linq;
using System.Xml.Serialization;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using Microsoft.Practices.Prism.Commands;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class OrderPositionModel : BaseClass, INotifyPropertyChanged
    {
        public ObservableCollection<ProductImage> Images { get; set; }
        public ProductModel Product { get; set; }
        public string Name { get; set; }
        
        /// <summary>
        /// A public field, serialized under the element name ID rather than Position, and
        /// defaulting to "0".
        /// </summary>
        [XmlElement(ElementName = "ID")]
        public string Position = "0";
        
        private int amount;
        public int Amount
        {
            // Product must be set before this is read. For an image product the result is the sum
            // of the image amounts: images with amounts 2 and 3 give 5, and an empty collection
            // gives 0. For any other product the result is AmountPerPiece.
            get
            {
                if(Product.IsImageProduct)
                    return this.Images.Sum(p=>p.Amount);
                else
                    return AmountPerPiece;
            }
            set { amount = value; }
        }
        /// <summary>
        /// Unlike the price properties, these amount properties raise no change notification, so a
        /// bound view won't update when they are set.
        /// </summary>
        public bool AmountWarned { get; set; }
        public string AmountText { get; set; }
        public int AmountPerPiece { get; set; }
        public string AmountPreviousText { get; set; }
        public string AmountCurrentText { get; set; }
        public string AmountNextText { get; set; }
        
        private decimal voucherPrice;
        public decimal VoucherPrice
        {
            get { return voucherPrice; }
            set
            {
                voucherPrice = value;
                this.NotifyPropertyChanged("VoucherPrice");
            }
        }


        private string voucherPriceText = "";
        public string VoucherPriceText
        {
            get { return voucherPriceText; }
            set
            {
                voucherPriceText = value;
                this.NotifyPropertyChanged("VoucherPriceText");
            }
        }

        private decimal singlePrice;
        public decimal SinglePrice
        {
            get { return singlePrice; }
            set
            {
                singlePrice = value;
                this.NotifyPropertyChanged("SinglePrice");
            }
        }


        private string singlePriceText ="";
        public string SinglePriceText
        {
            get { return singlePriceText; }
            set
            {
                singlePriceText = value;
                this.NotifyPropertyChanged("SinglePriceText");
            }
        }

        private decimal totalPrice;
        public decimal TotalPrice
        {
            get { return totalPrice; }
            set
            {
                totalPrice = value;
                this.NotifyPropertyChanged("TotalPrice");
            }
        }


        private string totalPriceText = "";
        public string TotalPriceText
        {
            get { return totalPriceText; }
            set
            {
                totalPriceText = value;
                this.NotifyPropertyChanged("TotalPriceText");
            }
        }
        

        /// <summary>
        /// The commands are excluded from XML and must be assigned from outside. They take the
        /// position, or for ChangeViewCommand a string, as their parameter.
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<OrderPositionModel> IncreaseAmountPerPiece { get; set; }
        [XmlIgnore]
        public DelegateCommand<OrderPositionModel> DecreaseAmountPerPiece { get; set; }
        [XmlIgnore]
        public DelegateCommand<OrderPositionModel> EditCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<OrderPositionModel> DeleteCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<OrderPositionModel> DetailCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<string> ChangeViewCommand { get; set; }
        
        private OrderViewModeEnum viewMode;
        /// <summary>
        /// Creating the collection here keeps the image sum in Amount from hitting null on a fresh
        /// position. The parameterless constructor is also what XmlSerializer needs to create the
        /// object.
        /// </summary>
        public OrderPositionModel()
        {
            Images = new ObservableCollection<ProductImage>();
        }

        public OrderViewModeEnum ViewMode
        {
            get { return viewMode; }
            // Change notifications go out for both derived visibilities, so views bound to them
            // re-read after a mode switch.
            set
            {
                viewMode = value;
                this.NotifyPropertyChanged("WrapViewVisibility");
                this.NotifyPropertyChanged("ListViewVisibility");
            }
        }
        [XmlIgnore]
        public Visibility WrapViewVisibility
        {
            get
            {
                // The wrap view shows only for WrapPanel, the default mode; every other mode hides it.
                if (viewMode != OrderViewModeEnum.WrapPanel)
                    return Visibility.Collapsed;
                else
                    return Visibility.Visible;
            }
        }

        [XmlIgnore]
        public Visibility ListViewVisibility
        {
            get
            {
                // A mode other than WrapPanel and ListPanel collapses both views.
                if (viewMode == OrderViewModeEnum.ListPanel)
                    return Visibility.Visible;
                else
                    return Visibility.Collapsed;
            }
        }

        [XmlIgnore]
        private Visibility detailVisibility = Visibility.Collapsed;
        [XmlIgnore]
        public Visibility DetailVisibility
        {
            get { return detailVisibility; }
            set
            {
                detailVisibility = value;
                this.NotifyPropertyChanged("DetailVisibility");
            }
        }

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            // With no subscribers attached, the event is null and nothing is raised.
            if(PropertyChanged!=null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
