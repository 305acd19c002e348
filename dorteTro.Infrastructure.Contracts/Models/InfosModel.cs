/*
 * Observable list of InfoModel entries; it adds no members beyond ObservableCollection's change
 * notifications.
 */
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace dorteTro.Infrastructure.Contracts.Models
{
    // Fallback-Collection
    public class InfosModel : ObservableCollection<InfoModel>
    {
        public InfosModel()
            : base()
        {
        }
    }
}
