using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Windows;
/*
 * OrderHeaderModel.cs ... contains properties describing an entire order with all accompanying information
*/
namespace dorteTro.Infrastructure.Contracts.Models {
    // class that contains properties describing an entire order, with all information related to it
    public class OrderHeaderModel : BaseClass,INotifyPropertyChanged {
        /// <summary>
        /// Collections, voucher and billing address are created up front so bindings and the
        /// ShippingOrders and Positions getters can enumerate them without null checks.
        /// </summary>
        public OrderHeaderModel() {
            Orders = new ObservableCollection<OrderModel>();
            Voucher = new VoucherModel();
            BillingAdress = new AdressBillingModel();
            PaymentMethods = new ObservableCollection<PaymentMethod>();
            ID = "";   
            AGBAccepted = false;
         
        }

        /// <summary>
        /// This is a public field, not a property: XmlSerializer still writes it, but Silverlight
        /// data binding and PropertyChanged cannot track it.
        /// </summary>
        public ObservableCollection<OrderSumItem> OrderSum = new ObservableCollection<OrderSumItem>(); // a collection of all products ordered 
        // variable that verifies the order has been placed sucessfully
        public string GUID { get; set; }        
        // GUID variable that is used to when adding an order to identify that the order has been added sucessfully                 
        public int LastPickupID { get; set; }            
        /// <summary>
        /// XmlIgnore attaches to the next declared member, AGBAccepted, despite the comment lines
        /// between, so the terms acceptance is never serialized.
        /// </summary>
        [XmlIgnore]
        // an id for the pick up point, needs to be used if the item has to be picked up
        public bool AGBAccepted { get; set; }            
        // variable that determines whether the seller's terms and conditions are accepted by the customer
        [XmlIgnore]
        public int OrderHeaderID { get; set; }
        public string ID { get; set; }          
        // OrderHeaderModel's ID
        public AdressBillingModel BillingAdress { get; set; }     
        // AdressBillingModel customer who placed the order
        public SubDealerDataModel Sender { get; set; }         
        // SubDealerDataModel which is the seller the item is being send from                 
        public string BrowserInfo { get; set; }  
        // a string with information about which browser the customer used to access the website
        public string IP { get; set; }          
        // a string with the customers IP
        public ObservableCollection<OrderModel> Orders { get; set; }      
        // a collection of all orders
        [XmlIgnore]
        private ObservableCollection<OrderModel> shippingOrders;
        /// <summary>
        /// Rebuilt on every read into the same instance, so a bound view sees a reset followed by
        /// adds. It keeps only orders whose HomeShopType is home, so every order needs a
        /// HomeShopType before this is read.
        /// </summary>
        [XmlIgnore]        
        public ObservableCollection<OrderModel> ShippingOrders { 
            // a collection of all shipping orders
            get {
                if (shippingOrders == null)
                    shippingOrders = new ObservableCollection<OrderModel>();
                shippingOrders.Clear();
                foreach (OrderModel om in from o in Orders where o.HomeShopType.Type == ShippingTypeEnum.home select o)
                    shippingOrders.Add(om);
                return shippingOrders;
            }
            
        }
        /// <summary>
        /// A new flattened collection on every read, in order and then position order. Two orders
        /// with 2 and 3 positions give 5 entries. Adding to or removing from the result does not
        /// change any order.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<OrderPositionModel> Positions {// a collection of the position of the items in the order
            get {
                ObservableCollection<OrderPositionModel> positions = new ObservableCollection<OrderPositionModel>();
                foreach (OrderModel order in Orders)
                    foreach (OrderPositionModel position in order.Positions)
                        positions.Add(position);
                return positions;
            }
        }
        /// <summary>
        /// Only the chosen PaymentMethod below is serialized; the list of choices is not.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<PaymentMethod> PaymentMethods { get; set; }      
        // a collection of all payment methods
        private PaymentMethod paymentMethod;                 
        public PaymentMethod PaymentMethod {                 
            // payment method the customer uses to pay for the order
            get {
                return paymentMethod;
            }
            set {
                // A null assignment keeps the previous method, but the change is still announced
                // so the bound control re-reads and shows the kept value again.
                if (value != null)
                    paymentMethod = value;
                NotifyPropertyChanged("PaymentMethod");
            }
        }
        [XmlIgnore]
        public bool PaymentOK { get; set; }      
        // a variable that determines whether the payment has gone through successfully
        public VoucherModel Voucher { get; set; }               
        // VoucherModel that is used for ordering the item in this order
        public Language Language { get; set; }         
        // Language that is used for ordering the item in this order
        public Currency Currency { get; set; }         
        // Currency that is used for ordering the item in this order
        public Country Country { get; set; }         
        // Country that is used for ordering the item in this order
        public DateTime OrderDate { get; set; }         
        // datetime object setting the date and time when the order was placed
        public bool Newsletter { get; set; }         
        // variable that determines whether the customer wishes to receive our newsletter
        [XmlIgnore]
        public Visibility NewsletterVisibility {
            // Only the subdealer of the last order in Orders counts. Empty Orders or a null
            // subdealer hides the newsletter option.
            get {
                SubDealerModel subdealer = null;
                foreach(OrderModel order in this.Orders)
                    subdealer = order.subdealer;
                if (subdealer == null)
                    return Visibility.Collapsed;
                if (!subdealer.ProgramSettings.WithNewsletter)
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }          
        // Visibility of the newsletter option
        public decimal ExtraFee { get; set; }      
        // decimal that determines the price charged for paying for the item before it is shipped
        public decimal ExtraFeeVoucher { get; set; }      
        // decimal that, if the customer is paying for the order before it has been shipped, will be seubtracted from the final price 
        private string extraFeeText = "";
        /// <summary>
        /// ExtraFee and ExtraFeeVoucher raise no PropertyChanged, so a bound view picks up fee
        /// changes only through this text.
        /// </summary>
        public string ExtraFeeText {                 
            // a string of ExtraFee decimal
            get {
                return extraFeeText;
            }
            set {
                extraFeeText = value;
                NotifyPropertyChanged("ExtraFeeText");
            }
        }
        public decimal ExtraNN { get; set; }      
        // decimal that determines the price charged for paying for the order if the ordered item will be available later (NachNahme = afterwards)
        public decimal ExtraNNVoucher { get; set; } 
        // decimal that, if the customer is paying for the order when the item is available, will be seubtracted from the final price 
        private string extraNNText = "";
        /// <summary>
        /// Same as ExtraFeeText: ExtraNN and ExtraNNVoucher do not notify, and only this text does.
        /// </summary>
        public string ExtraNNText {                 
            // a string of ExtraNN decimal
            get {
                return extraNNText;
            }
            set {
                extraNNText = value;
                NotifyPropertyChanged("ExtraNNText");
            }
        }
        /// <summary>
        /// The amount is serialized, but VoucherPriceText is XmlIgnore'd and has to be set again
        /// after deserializing.
        /// </summary>
        private decimal voucherPrice;
        public decimal VoucherPrice {                 
            // decimal voucher - the amount of the voucher that will be subtracted from the price
            get {
                return voucherPrice;
            }
            set {
                voucherPrice = value;
                NotifyPropertyChanged("VoucherPrice");
            }
        }
        private string voucherPriceText = "";
        [XmlIgnore]
        public string VoucherPriceText {                 
            // a string of VoucherPrice decimal
            get {
                return voucherPriceText;
            }
            set {
                voucherPriceText = value;    
			    NotifyPropertyChanged("VoucherPriceText");
            }
        }
        private decimal shippingPrice;
        public decimal ShippingPrice {                 
            // decimal with the price charged for shipping the item to the  customer
            get {
                return shippingPrice;
            }
            set {
                shippingPrice = value;
                NotifyPropertyChanged("ShippingPrice");
            }
        }
        private string shippingPriceText = "";
        [XmlIgnore]
        public string ShippingPriceText {
            // a string of ShippingPrice decimal
            get {
                return shippingPriceText;
            }
            set {
                shippingPriceText = value;    
			NotifyPropertyChanged("ShippingPriceText");
            }
        }
        /// <summary>
        /// Nothing here derives TotalPrice or CompletePrice. Each setter only stores and announces,
        /// so changing ShippingPrice or VoucherPrice leaves CompletePrice unchanged until it is
        /// set.
        /// </summary>
        private decimal totalPrice;
        public decimal TotalPrice {
            // decimal with the price of all items ordered
            get {
                return totalPrice;
            }
            set {
                totalPrice = value;
                NotifyPropertyChanged("TotalPrice");
            }
        }
        private string totalPriceText = "";
        [XmlIgnore]
        public string TotalPriceText {
            // a string of TotalPrice decimal
            get {
                return totalPriceText;
            }
            set  {
                totalPriceText = value;    
			    NotifyPropertyChanged("TotalPriceText");
            }
        }
        private decimal completePrice;
        public decimal CompletePrice {
            // decimal with the price of the entire order including the cost of shipping the item to the customer
            get {
                return completePrice;
            }
            set {
                completePrice = value;
                NotifyPropertyChanged("CompletePrice");
            }
        }       
        private string completePriceText = "";
        [XmlIgnore]
        public string CompletePriceText { 
            // a string of CompletePrice decimal            
            get {
                return completePriceText;
            }
            set  {
                completePriceText = value;    
			NotifyPropertyChanged("CompletePriceText");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed must match the property name exactly, or bindings on that property are
        /// not refreshed. Other code can also call this to announce a value it changed.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }

}
