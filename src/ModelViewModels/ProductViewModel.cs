using Plugin.InAppBilling.Abstractions;
using Prism.Events;
using Prism.Mvvm;
using Xamarin.Forms;

namespace GALNOREL.ModelViewModels
{
    /// <summary>
    /// A product of the store, as ProductsService builds it.
    /// </summary>
    public class ProductViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;

        public ProductViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }

        /// <summary>
        /// The package's colour, used by its locks.
        /// </summary>
        public Color Color { get; set; }

        /// <summary>
        /// The store's payload of the last purchase.
        /// </summary>
        public string Payload { get; set; }

        private PurchaseState _state;
        public PurchaseState State
        {
            get { return _state; }
            set
            {
                if (SetProperty(ref _state, value))
                {
                    RaisePropertyChanged(nameof(PurchaseColor));
                }
            }
        }

        /// <summary>
        /// The store row's background: highlighted once purchased, none otherwise.
        /// </summary>
        public Color PurchaseColor
        {
            get { return State == PurchaseState.Purchased ? Color.LightGreen : Color.Default; }
        }
    }
}
