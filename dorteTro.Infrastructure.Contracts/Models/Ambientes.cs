/*
 * Observable list of Ambiente items; it adds nothing to ObservableCollection.
 */
using System.Windows;
using System.Windows.Controls;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace dorteTro.Infrastructure.Contracts.Models
{
    public class Ambientes : ObservableCollection<Ambiente>
    {
        public Ambientes()
            : base()
        {
        }
    }
}
