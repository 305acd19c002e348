using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows.Resources;

namespace dorteTro.Infrastructure.Contracts.Models
{
    /// <summary>
    /// The dealer the shop runs for: its data, address, links and settings read from its package at
    /// start. Every object member is created here, because App and StartLoader write into them at
    /// once.
    /// </summary>
    public class SubDealerModel
    {
        public SubDealerModel()
        {
            Data = new SubDealerDataModel();
            Adress = new AdressBillingModel();
            Links = new Dictionary<string, string>();
            ProgramSettings = new ProgramSettingsModel();
            Pickups = new ObservableCollection<Pickup>();
            BillingCountries = new ObservableCollection<Country>();
            Thumbs = new Dictionary<string, Stream>();
        }

        public SubDealerDataModel Data { get; set; }
        public AdressBillingModel Adress { get; set; }
        public string InactiveMessage { get; set; }
        public Dictionary<string, string> Links { get; set; }
        public ProgramSettingsModel ProgramSettings { get; set; }
        public ObservableCollection<Pickup> Pickups { get; set; }
        public ObservableCollection<Country> BillingCountries { get; set; }
        /// <summary>
        /// The downloaded dealer package; null when the download failed or the start was offline.
        /// </summary>
        public StreamResourceInfo ConfigStream { get; set; }
        public bool StartedOffline { get; set; }
        /// <summary>
        /// The old order when the shop was started to reorder it, with its thumbnails by file name.
        /// </summary>
        public OrderHeaderModel ReorderModel { get; set; }
        public Dictionary<string, Stream> Thumbs { get; set; }

        /// <summary>
        /// Module packages downloaded this session, by their Ref, kept for FileManager.SaveModuls at
        /// exit.
        /// </summary>
        public static Dictionary<string, MemoryStream> ModulStreams = new Dictionary<string, MemoryStream>();

        /// <summary>
        /// A package downloaded again under the same name replaces the one kept before.
        /// </summary>
        public static void AddModul(string name, MemoryStream stream)
        {
            ModulStreams[name] = stream;
        }
    }
}
