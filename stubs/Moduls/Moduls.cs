// Stand-in for the shop's modules, which are separate packages on the dealer's deploy server and
// not part of this code: one class per module that the sample server loads at start. Each only
// implements IModule and prints that it was initialized; ServiceModul also prints when the cart
// is shown.
using System;
using System.ComponentModel.Composition;
using Microsoft.Practices.Prism.Events;
using Microsoft.Practices.Prism.Modularity;
using dorteTro.Infrastructure.Contracts.Events;
using dorteTro.Infrastructure.Contracts.Models;

namespace dorteTro.Moduls
{
    /// <summary>Prints "&lt;class name&gt; initialized for &lt;dealer name&gt;".</summary>
    public abstract class StandInModul : IModule
    {
        protected readonly SubDealerModel subdealer;

        protected StandInModul(SubDealerModel subdealer)
        {
            this.subdealer = subdealer;
        }

        public virtual void Initialize()
        {
            Console.WriteLine(GetType().Name + " initialized for " + subdealer.Data.Name);
        }
    }

    public class ImagingModul : StandInModul
    {
        [ImportingConstructor]
        public ImagingModul(SubDealerModel subdealer) : base(subdealer) { }
    }

    public class ServiceModul : StandInModul
    {
        private readonly IEventAggregator aggregator;

        [ImportingConstructor]
        public ServiceModul(SubDealerModel subdealer, IEventAggregator aggregator) : base(subdealer)
        {
            this.aggregator = aggregator;
        }

        public override void Initialize()
        {
            base.Initialize();
            aggregator.GetEvent<ShowCartEvent>().Subscribe(s => Console.WriteLine("ShowCartEvent: cart shown with " + subdealer.Thumbs.Count + " order thumbnails"));
        }
    }

    public class ProductsModul : StandInModul
    {
        [ImportingConstructor]
        public ProductsModul(SubDealerModel subdealer) : base(subdealer) { }
    }

    public class EditorsModul : StandInModul
    {
        [ImportingConstructor]
        public EditorsModul(SubDealerModel subdealer) : base(subdealer) { }
    }
}
