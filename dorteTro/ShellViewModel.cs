/*
 * Drives the shell's loading display and wait cursor from Prism module loading. The constructor,
 * called by MEF, counts the catalog's modules. It then listens to the module manager's
 * download-progress and load-completed events, and to aggregator events that carry progress text
 * and busy state. Each handler writes Percentage and ModulName, and Percentage in turn sets
 * Visible, so the loading block collapses at exactly 100. When the last module completes, out of
 * browser it may prompt for a larger isolated storage quota and start saving for offline use; in
 * the browser, a reorder query key makes it ask for the cart to be shown.
 */
namespace dorteTro
{
    #region Using Directives

    using System;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel.Composition;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel;
    using System.ComponentModel.Composition.Primitives;
    using Microsoft.Practices.Prism.ViewModel;
    using Microsoft.Practices.Prism.Modularity;
    using Microsoft.Practices.Prism.Events;
    using Microsoft.Practices.Prism.MefExtensions.Modularity;
    using dorteTro.Infrastructure.Contracts.Models;
    using dorteTro.Infrastructure.Contracts.Events;
    using System.Linq;
    using System.Reflection;
    using dorteTro.Base;
    using System.Net.NetworkInformation;
    using System.Windows.Browser;
    using dorteTro.Tools;
    using System.Windows.Input;
    using ICSharpCode.SharpZipLib.Zip;
    using System.IO.IsolatedStorage;
    #endregion

    /// <summary>
    /// proxy for shell view
    /// </summary>
    [Export]
    public class ShellViewModel : NotificationObject, INotifyPropertyChanged
    {


        #region needed to calculation Loading Progress
        private double percentage;
        private string modulName;
        private Visibility visible;
        /// <summary>
        /// These counts are doubles so that ModulesLoaded / ModulesTotal divides in floating point;
        /// integer division would give 0 until every module had loaded.
        /// </summary>
        private double ModulesLoaded;
        private double ModulesTotal;
        IEventAggregator aggregator;

        /// <summary>
        /// Loading Process in percent
        /// </summary>
        public double Percentage 
        { 
            get
            {
                return percentage;
            }
              set
            {
                percentage = value;
                this.NotifyPropertyChanged("Percentage");
                // Visible is recomputed on every set, so the loading block shows again if a later
                // value drops below 100; only an exact 100 collapses it.
                Visible = (Percentage == 100 ? Visibility.Collapsed : Visibility.Visible);
              }
        }
        /// <summary>
        /// displays modul name of loaded wpf plugin
        /// </summary>
        public string ModulName 
        { 
            get
            {
                return modulName;
            }
            set
            {
                modulName = value;
                this.NotifyPropertyChanged("ModulName");
            }
        }
        /// <summary>
        /// Visibility Property, to Hide Loading Block als the end of the 
        /// Loading process 
        /// </summary>
        public Visibility Visible 
        { 
            get
            {
                return visible;
            }
            set
            {
                visible = value;
                this.NotifyPropertyChanged("Visible");
            }
        }
        #endregion


        /// <summary>
        /// inject needed container interfaces
        /// </summary>
        /// <param name="manager">Prism ModuleManager </param>
        /// <param name="container">>Prism Container </param>
        /// <param name="catalog">Prism ModuleCatalogue</param>
        /// <param name="Aggregator">Prism Event Dispatcher</param>
        [ImportingConstructor]
        public ShellViewModel(IModuleManager manager, CompositionContainer container, IModuleCatalog catalog, IEventAggregator Aggregator)
        {

            aggregator = Aggregator;
            Percentage = 0;
            // The modules are counted once here, so both progress handlers divide by the same
            // total from then on.
            ModulesTotal = catalog.Modules.Count();
            manager.ModuleDownloadProgressChanged += new EventHandler<ModuleDownloadProgressChangedEventArgs>(manager_ModuleDownloadProgressChanged);
            manager.LoadModuleCompleted +=new EventHandler<LoadModuleCompletedEventArgs>(manager_LoadModuleCompleted);
            // The true argument keeps a strong reference to the handler, so the subscription stays
            // in place even when nothing else references this view model.
            Aggregator.GetEvent<ProgressBarEvent>().Subscribe(UpdateProgressbar, true);
            Aggregator.GetEvent<ChangeCursorToBusyEvent>().Subscribe(
                (isBusy) =>{
                    this.Busy = isBusy;
                }, true);
        }

        /// <summary>
        /// flag to change cursor to WaitCursor
        /// </summary>
        private bool busy;
        /// <summary>
        /// true, if cursor shoud changed to WaitCursor <see cref="CurrentCursor"/>
        /// </summary>
        public bool Busy
        {
            get
            {
                return busy;
            }
            set
            {
                busy = value;
                // This raises CurrentCursor rather than Busy because bindings read the computed
                // cursor, and CurrentCursor has no setter of its own that could raise it.
                this.NotifyPropertyChanged("CurrentCursor");
            }
        }

        /// <summary>
        /// Returns Current Cursor Implementation
        /// </summary>
        public Cursor CurrentCursor
        {
            get
            {
                return Busy ? Cursors.Wait : Cursors.Arrow;
            }
        }

        /// <summary>
        /// Receiver eventhandler for loading progress
        /// </summary>
        /// <param name="progress"></param>
        private void UpdateProgressbar(ProgressModel progress)
        {
            // The update is queued onto the root visual's dispatcher so that Percentage and
            // ModulName change on the UI thread, whichever thread published the event; it runs
            // later, not before this method returns.
            Application.Current.RootVisual.Dispatcher.BeginInvoke(() =>
                {
                    Percentage = progress.Percentage;
                    ModulName = progress.MessageText;
                });

        }

        /// <summary>
        /// Eventhandler called when a plugin has been loaded
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void manager_LoadModuleCompleted(object sender, LoadModuleCompletedEventArgs e)
        {
            ModulName = e.ModuleInfo.ModuleName + ": 100 %";
            ModulesLoaded= ModulesLoaded + 1;
            // Each completion adds one module's full share: with 4 modules, the third completion
            // gives 3 / 4 * 100 = 75. Math.Min caps the value at 100 if more completions arrive
            // than were counted.
            Percentage = Math.Min(100, (((ModulesLoaded) / ModulesTotal) * 100));
            // A count equal to the total gives a ratio of exactly 1, so the completion that brings
            // the count to the total hits 100 exactly.
            if (Percentage == 100)
            {
                if (App.Current.IsRunningOutOfBrowser)
                {
                    if (FileManager.HasStorage)
                    {
                        // The L suffix keeps the product in long: 3000 * 1024 * 1024 =
                        // 3,145,728,000, which is larger than int.MaxValue.
                        long newQuota = 3000L * 1024 * 1024;
                        if (FileManager.Quota() < newQuota)
                        {
                            // The offline work is wrapped in the action handed to Message. The
                            // image download, the module save and SaveImagesOfflineEvent follow
                            // only if IncreaseQuota returns true.
                            Message message = new Message(() => {
                                if (FileManager.IncreaseQuota())
                                {
                                    OfflineImage.DownloadAllToStorage();
                                    FileManager.SaveModuls(SubDealerModel.ModulStreams);
                                    this.aggregator.GetEvent<SaveImagesOfflineEvent>().Publish("");
                                }
                            }, "DorteTro.Messages.IncreaseOfflineQuota");
                            message.Show();
                        }
                    }
                }
                else if (HtmlPage.Document.QueryString.ContainsKey("reorder"))
                {
                    this.aggregator.GetEvent<ShowCartEvent>().Publish("");
                }
            }
        }
        /// <summary>
        /// handles percentual loading status for the up running plugins
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void manager_ModuleDownloadProgressChanged(object sender, ModuleDownloadProgressChangedEventArgs e)
        {
            ModulName = e.ModuleInfo.ModuleName + ": " + e.ProgressPercentage + " %";
            // This adds the partial share of the module being downloaded to the finished ones:
            // with 4 modules, 1 done and the second at 50 %, 1 / 4 * 100 + 50 / 4 = 37.5.
            Percentage = Math.Min(100, (((ModulesLoaded) / ModulesTotal) * 100) + (e.ProgressPercentage / ModulesTotal));

        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises this class's own PropertyChanged event and does nothing when no handler is
        /// attached; every property setter here notifies through it.
        /// </summary>
        private void NotifyPropertyChanged(String propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
