using System;
using System.ComponentModel.Composition;
using System.Windows;
using System.Windows.Browser;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Prism.ViewModel;



namespace dorteTro
{
    /// <summary>
    /// Represents the entry point into the application.
    /// </summary>
    [Export]
    public partial class Shell : UserControl
    {
        public Shell()
        {
            InitializeComponent();
            this.LayoutRoot.LayoutUpdated += new EventHandler(this.LayoutRoot_LayoutUpdated);
        }

        /// <summary>
        /// Gets or sets the ViewModel.
        /// </summary>
        [Import]
        public ShellViewModel ViewModel
        {
            set { this.DataContext = value; }
        }

     
        double CustomRenderSize;
        /// <summary>
        /// LayoutUpdated fires often. The stored height limits the calls to the page script to real
        /// height changes, and only growth beyond ActualHeight triggers one.
        /// </summary>
        void LayoutRoot_LayoutUpdated(object sender, EventArgs e)
        {
            if (!App.Current.IsRunningOutOfBrowser)
            {
                // Resize the browser host when the rendered content is taller than the layout
                if (CustomRenderSize != LayoutRoot.RenderSize.Height)
                {
                    CustomRenderSize = LayoutRoot.RenderSize.Height;
                    if (CustomRenderSize > LayoutRoot.ActualHeight)
                        HtmlPage.Window.Invoke("setSilverlightSize", CustomRenderSize);
                }
            }
        }
    }
}
