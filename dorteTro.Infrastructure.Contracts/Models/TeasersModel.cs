/*
 * Observable list of TeaserModel items, adding no members to ObservableCollection.
 */
using System.Xml.Serialization;
using System.Collections.ObjectModel;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class TeasersModel : ObservableCollection<TeaserModel>
    {

        public TeasersModel()
            : base()
        {
        }
    }
}
