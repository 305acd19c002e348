/*
 * Observable list of ImageData that MEF exports under the contract name "Images", so imports using
 * that name receive it.
 */
using Microsoft.Practices.Prism.Commands;
using System.Collections.ObjectModel;
using System.Xml.Serialization;
using System.ComponentModel.Composition;

namespace dorteTro.Infrastructure.Contracts.Models
{
    [Export("Images")]
    public class Images : ObservableCollection<ImageData>
    {
        public Images()
            : base()
        {

        }
    }
}
