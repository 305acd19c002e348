using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.ComponentModel;
using System.Windows.Data;
using System.Globalization;
using System.Windows;
using System.Xml.Serialization;
/*
 * OrderModel.cs ... contains properties describing the order of a single product
*/
namespace dorteTro.Infrastructure.Contracts.Models {
    // class that contains properties describing the order of one product
    public class OrderModel : BaseClass,INotifyPropertyChanged {
        /// <summary>
        /// ShippingAddressEqualsBillingAddress starts true. AdditionalFees is not created here and
        /// stays null until it is assigned.
        /// </summary>
        public OrderModel() {
            Positions = new ObservableCollection<OrderPositionModel>();
            VATs = new ObservableCollection<VAT>();
            ShippingAddressEqualsBillingAddress = true;
            ShippingAddress = new AdressShippingModel();
            Shippingcosts = new List<ShippingCost>();
            PossibleShippingTypes = new ObservableCollection<ShippingType>();
            displayShippingTypes = new ObservableCollection<ShippingType>();
            PossibleHomeShopTypes = new ObservableCollection<ShippingType>();
            GUID = "";
            DeliveryPrices = new List<Carrier>();          
            ID = "";                        
        }

        /// <summary>
        /// A public field like the header's OrderSum: serialized, but not tracked by bindings.
        /// </summary>
        public ObservableCollection<OrderSumItem> OrderSum = new ObservableCollection<OrderSumItem>(); // a collection of all products ordered 
        // a string with the number of the old order if this one is a replacement for a lost one
        public string oldReorderID { get; set; }        
        private string filterZIP;                    
        [XmlIgnore]
        public string FilterZip {
            // a string with the filtering of the pickup point by customers postcode
            get {
                return filterZIP;
            }
            set {
                // Each filter setter refreshes Pickups, which runs pickups_Filter again over every
                // pickup point of the subdealer.
                filterZIP = value;
                if (Pickups != null) Pickups.Refresh();
            }
        }
        private string filterCity;                   
        [XmlIgnore]
        public string FilterCity {
            // a string with the filtering of the pickup point by customers town
            get {
                return filterCity;
            }
            set {
                filterCity = value;
                if (Pickups != null) Pickups.Refresh();
            }
        }
        private string filterName;
        [XmlIgnore]
        public string FilterName {
            // a string with the filtering of the pickup point by the name of the store
            get {
                return filterName;
            }
            set {
                filterName = value;
                if (Pickups != null) Pickups.Refresh();
            }
        }
        private string filterStreet;                        
        [XmlIgnore]
        public string FilterStreet {
            // a string with the filtering of the pickup point by the street the store is located on
            get {
                return filterStreet;
            }
            set {
                filterStreet = value;
                if (Pickups != null) Pickups.Refresh();
            }
        }
        // a string with the order number
        public string Ordernumber { get; set; }                          
        // a string with
        public string ProducerNumber { get; set; }                       
        // order number
        public string TotalOrdernumber { get; set; }                     
        // a string with the GUID
        public string GUID { get; set; }                                 
        // OrderModel's ID
        public string ID { get; set; }                                   
        // bool that indicates if the shipping address the customer provided matches the billing address also supplied
        public bool ShippingAddressEqualsBillingAddress { get; set; }    
        // ShippingAddressModel customer who placed the order
        public AdressShippingModel ShippingAddress { get; set; }         
        // a collection of the position of the items in the order
        public ObservableCollection<OrderPositionModel> Positions { get; set; }    
        // a collection of all current shipping types
        private ObservableCollection<ShippingType> displayShippingTypes;
        /// <summary>
        /// Rebuilt into the same instance on every read. It keeps only possible types whose country
        /// code equals the shipping address's country code, so ShippingAddress.Country must be set
        /// before this is read.
        /// </summary>
        [XmlIgnore]
        public ObservableCollection<ShippingType> DisplayShippingTypes {
            // a collection of all shipping types
            get {
                displayShippingTypes.Clear();
                foreach (ShippingType st in from st in PossibleShippingTypes where st.Country.Code == ShippingAddress.Country.Code select st)
                    displayShippingTypes.Add(st);
                return displayShippingTypes;
            }
        }
        // variable for the way of shipping chosen by customer, home delivery or Abholladen (shop for pick up),
        private ShippingType homeShopType;                               
        /// <summary>
        /// Choosing home forces ShippingType to this home type unless it already is a home type.
        /// Choosing anything else replaces a home ShippingType with the first non-shop type, but
        /// only when such a type exists. A null value keeps the stored choice.
        /// </summary>
        public ShippingType HomeShopType {
            get {
                return homeShopType;
            }
	        set {
                if (value != null) {
                    homeShopType = value;
                    if (homeShopType.Type == ShippingTypeEnum.home) {
                        // Reading ShippingType fills it from PossibleShippingTypes, so this branch
                        // is taken only while that list is empty.
                        if (ShippingType == null)
                            ShippingType = homeShopType;
                        if (ShippingType.Type != ShippingTypeEnum.home)
                            ShippingType = homeShopType;
                    } else
                        if (PossibleShippingTypes.Count(st => st.Type != ShippingTypeEnum.shop) > 0) {
                            if (ShippingType == null)
                                ShippingType = PossibleShippingTypes.FirstOrDefault(st => st.Type != ShippingTypeEnum.shop);
                            if (ShippingType.Type == ShippingTypeEnum.home)
                                ShippingType = PossibleShippingTypes.FirstOrDefault(st => st.Type != ShippingTypeEnum.shop);
                        }
                }
                else
                    NotifyPropertyChanged("");

			    // HomeShopType and PickupsVisibility are always announced, even when a null value
			    // changed nothing.
			    NotifyPropertyChanged("HomeShopType");
                NotifyPropertyChanged("PickupsVisibility");
		    }
        }
        // variable for the way of shipping chosen by customer, different carriers may deliver an item and offer extra services
        private ShippingType shippingType;                                
        /// <summary>
        /// The first read fills an unset choice with the first possible type. It stays null only
        /// while PossibleShippingTypes is empty.
        /// </summary>
        public ShippingType ShippingType {
            get {
                if (shippingType == null && PossibleShippingTypes.Count > 0)
                    shippingType = PossibleShippingTypes[0];
            	return shippingType;
            }
	        set {
                // Null and an equal value are ignored by Equals. Only a real change recomputes the
                // countries and raises ShippingType.
                if (value != null && !value.Equals(shippingType)) {
                    shippingType = value;
                    // Distinct countries of all possible types, by Country's own equality. Types
                    // for countries A, A and B give two countries.
                    ShippingAddress.PossibleCountries = (from st in PossibleShippingTypes 
                                                         group st by st.Country into g 
                                                         select g.Key).ToList();
                    ShippingAddress.NotifyPropertyChanged("PossibleCountries");
                    NotifyPropertyChanged("ShippingType");
                }
                // Raised on every assignment, even when the value was ignored.
                NotifyPropertyChanged("PickupsVisibility");
            }
        }
        [XmlIgnore]
        public List<Carrier> DeliveryPrices { get; set; }               // a collection of all deliveries with a list of  delivery times for each of them with their corresponding costs
        [XmlIgnore]
        public string Producer { get; set; }
        public string ProductionPlace { get; set; }
        public string DeliveryTimeText { get; set; }
        // a string set by the customer for comments only
        private string comment;
        public string Comment {
            get {
                return comment;
            }
            set {
                comment = value;
                NotifyPropertyChanged("Comment");
            }
        }                                                
        public bool IndexPrint { get; set; }
        // a collection of all the VATs
        public ObservableCollection<VAT> VATs { get; set; }              
        // a collection of all additional fees that might apply
        public ObservableCollection<AdditionalFee> AdditionalFees { get; set; } 
        // a decimal containing the sum of additional fees
        public decimal ExtraFee { get; set; }                            
        // a decimal containing the extra voucher for the all additional fees
        public decimal ExtraFeeVoucher { get; set; }                     
        // a string containing the price of all additional fees, which is shown to the customer 
        public string ExtraFeeText { get; set; }                         
        // the pickup store selected by the customer
        private Pickup selectedPickup;
        public Pickup SelectedPickup {
            get {
                return selectedPickup;
            }
            set {
                selectedPickup = value;
                NotifyPropertyChanged("SelectedPickup");
            }
        }
        // a collection of the shipping types cost
        public List<ShippingCost> Shippingcosts { get; set; }            
        // the person selling the product on a different webpage, called SubDealerModel
        [XmlIgnore]
        public SubDealerModel subdealer { get; set; }            
        // a list of all the pick up points available
        private CollectionViewSource pickups;        
        /// <summary>
        /// The view source is created once, on the first read after subdealer is set; before that
        /// there is no view. Assigning another subdealer later does not rebuild it.
        /// </summary>
        [XmlIgnore]
        public System.ComponentModel.ICollectionView Pickups {
            get {
                if (pickups == null && subdealer != null) {
                    pickups = new CollectionViewSource();
                    pickups.Source = subdealer.Pickups;
                    pickups.Filter += new FilterEventHandler(pickups_Filter);
                }
                return pickups != null ? pickups.View : null;
            }
        }
        /// <summary>
        /// All non-empty filters must match, and the first miss rejects the pickup. A null or empty
        /// filter is skipped. Matching is by substring, so "berg" matches "Heidelberg".
        /// </summary>
        private void pickups_Filter(object sender, FilterEventArgs e) {
            Pickup pickup = (Pickup)e.Item;
            if (!string.IsNullOrEmpty(FilterZip)) {
                // The zip filter compares case-sensitively.
                if (!pickup.Zip.Contains(FilterZip)) {
                    e.Accepted = false;
                    return;
                }
            }
            if (!string.IsNullOrEmpty(FilterCity)) {
                // Both sides are upper-cased with the German culture, so city, name and street
                // match regardless of case.
                if (!pickup.City.ToUpper(new CultureInfo("de-DE")).Contains(FilterCity.ToUpper(new CultureInfo("de-DE")))) {
                    e.Accepted = false;
                    return;
                }
            }
            if (!string.IsNullOrEmpty(FilterName)) {
                if (!pickup.Name.ToUpper(new CultureInfo("de-DE")).Contains(FilterName.ToUpper(new CultureInfo("de-DE")))) {
                    e.Accepted = false;
                    return;
                }
            }
            if (!string.IsNullOrEmpty(FilterStreet)) {
                if (!pickup.Street.ToUpper(new CultureInfo("de-DE")).Contains(FilterStreet.ToUpper(new CultureInfo("de-DE")))) {
                    e.Accepted = false;
                    return;
                }
            }
            e.Accepted = true;
        }
        public bool FilterPickups(Pickup pickup) {
            return true;
        }
        /// <summary>
        /// Visible only when HomeShopType is set and its type is home.
        /// </summary>
        [XmlIgnore]
        public Visibility PickupsVisibility {
            get {
                if (HomeShopType == null)// if there is no HomeShop type, return collapsed
                    return Visibility.Collapsed;
                if (HomeShopType.Type != ShippingTypeEnum.home)// if the type is not home, return collapsed
                    return Visibility.Collapsed;
                return Visibility.Visible;// return Visibility Visible
            }
        }
        [XmlIgnore]
        public System.Windows.Visibility CommentVisibility {            
            // a bool which determines if product wants to be commented if input equals a position product type then return visible if not collapsed
            get {
                // Only the first position decides. With no positions the comment field stays
                // hidden.
                foreach(OrderPositionModel pm in Positions)
                    return pm.Product.WithComment ? System.Windows.Visibility.Visible : System.Windows.Visibility.Collapsed;
                return Visibility.Collapsed;
            }
        }
        [XmlIgnore]
        public System.Windows.Visibility IndexPrintVisibility {
            get
            {
                // a bool which determines if IndexPrint is wanted if input equals a position and visible product type and SubDealerModel is visible 
                bool visible = false;
                // Visible only if some position's product has TopCategory "5" and the subdealer's
                // settings enable index prints. The subdealer must be set before this is read.
                foreach (OrderPositionModel position in Positions)
                {
                    if (position.Product.TopCategory == "5")
                    {
                        visible = true;
                        break;
                    }
                }
                // a bool which determines if IndexPrint is wanted if input equals IndexPrint and SubDealerModel
                // is bool and IndexPrint product type then return visible if not collapsed
                if (!(subdealer.ProgramSettings.WithIndexPrint && visible == true))
                    // SubDealer does not offer IndexPrint or no matching product, hide IndexPrint option
                    return Visibility.Collapsed;
                return Visibility.Visible;
            }
        }
        [XmlIgnore]
        public ObservableCollection<ShippingType> PossibleShippingTypes { get; set; }    // a collection of all the shipping types available
        [XmlIgnore]
        public ObservableCollection<ShippingType> PossibleHomeShopTypes { get; set; }    // a collection of all the pickup types available
        /// <summary>
        /// Unlike the header totals, TotalPriceText below is serialized here.
        /// </summary>
        private decimal totalPrice;
        public decimal TotalPrice {
            get {
                return totalPrice;
            }
            set {
                totalPrice = value;
                NotifyPropertyChanged("TotalPrice");
            }
        }
        private string totalPriceText = "";
        public string TotalPriceText {
            get {
                return totalPriceText;
            }
            set {
                totalPriceText = value;
                NotifyPropertyChanged("TotalPriceText");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The name passed must match the property name exactly for bound controls to refresh.
        /// </summary>
        public void NotifyPropertyChanged(string propertyName) {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
