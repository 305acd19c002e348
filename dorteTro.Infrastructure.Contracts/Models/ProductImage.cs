using System;
using System.Xml.Serialization;
using System.ComponentModel;
using System.Windows.Media.Imaging;
using Microsoft.Practices.Prism.Commands;
using System.Windows;

namespace dorteTro.Infrastructure.Contracts.Models
{
    /// <summary>
    /// One customer image in an order with its crop, rotation, tone and flip settings. Only Amount
    /// and IsSelected notify the UI.
    /// </summary>
    public class ProductImage : BaseClass, INotifyPropertyChanged
    {
        #region Constructors

        /// <summary>
        /// The default constructor needed for Deserialization of this Class.
        /// </summary>
        public ProductImage() { }

        /// <summary>
        /// The constructor needed in the Creation-process.
        /// </summary>
        /// <param name="data">The Image as returned by the data service</param>
        public ProductImage(ImageData data)
        {
            Data = data;
        }
        #endregion
        
        #region Public
        /// <summary>
        /// Contains the ImageData as returned by the data service.
        /// </summary>
        public ImageData Data { get; set; }
        public string ProductName { get; set; }
        public string ProductID { get; set; }

        /// <summary>
        /// Starts at 1, so a new image counts once in its order line's total amount.
        /// </summary>
        private int amount = 1;
        public int Amount
        {
            get { return amount; }
            set
            {
                amount = value;
                this.NotifyPropertyChanged("Amount");
            }
        }
        public string AmountPreviousText { get; set; }
        public string AmountCurrentText { get; set; }
        public string AmountNextText { get; set; }
        public Rect Crop { get; set; }
        public bool Locked { get; set; }
        
        /// <summary>
        /// Contains the already cropped BitmapImage. This needs not to be serialized. 
        /// => [XmlIgnore]
        /// </summary>
        private object croppedSource;
        [XmlIgnore]
        public object CroppedSource
        {
            get { return croppedSource; }
            set { croppedSource = value; }
        }

        /// <summary>
        /// Just a wrapper to always get the uhmm.. correct values.
        /// </summary>
        [XmlIgnore]
        public double RealHeight
        {
            // Data must be set before this is read; the parameterless constructor leaves it unset
            // until deserialization fills it.
            get
            {
                // A quarter turn swaps the sides: a 4000 by 3000 original at Angle 90 or -270
                // gives height 4000. Angle must equal one of these values exactly, so 180 or 450
                // keep the original sides.
                if (Math.Abs(Angle) == 90 || Math.Abs(Angle) == 270)
                {
                    return Data.OriginalWidth;
                }
                return Data.OriginalHeight;
            }                 
        }

        /// <summary>
        /// Just a wrapper to always get the uhmm.. correct values.
        /// </summary>
        [XmlIgnore]
        public double RealWidth
        {
            get
            {
                // Same swap as RealHeight: the 4000 by 3000 original at Angle 90 gives width 3000.
                if (Math.Abs(Angle) == 90 || Math.Abs(Angle) == 270)
                {
                    return Data.OriginalHeight;
                }
                return Data.OriginalWidth;
            }
        }

        /// <summary>
        /// Like CroppedSource, this preview is not serialized and is unset after loading.
        /// </summary>
        [XmlIgnore]
        public object LargeThumb { get; set; }

        public double Brightness { get; set; }
        public double Contrast { get; set; }
        public bool FlippedHorizontal { get; set; }
        public bool FlippedVertically { get; set; }
        public double Angle { get; set; }
        public string ColorType { get; set; }
        
        /// <summary>
        /// Determines, if the Image is Selected by the User.
        /// </summary>
        [XmlIgnore]
        public bool IsSelected
        {
            // Selection is not serialized, so a deserialized image starts unselected.
            get { return isSelected; }
            set
            {
                isSelected = value;
                this.NotifyPropertyChanged("IsSelected");
            }
        }
        private bool isSelected = false;
        
        /// <summary>
        /// Determines the Zoomfactor of the cropped Image.
        /// </summary>
        public int ZoomFactor { get; set; }
        /// <summary>
        /// Commands are not serialized and must be assigned again after deserialization.
        /// </summary>
        [XmlIgnore]
        public DelegateCommand<ProductImage> DeleteCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductImage> EditCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductImage> IncreaseAmountCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductImage> DecreaseAmountCommand { get; set; }
        [XmlIgnore]
        public DelegateCommand<ProductImage> ZoomCommand { get; set; }
        #endregion

        #region INotifyPropertyChanged implementation

        public event PropertyChangedEventHandler PropertyChanged;

        public void NotifyPropertyChanged(string propertyName)
        {
            if(PropertyChanged!=null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion  
    }
}
