using System.Collections.ObjectModel;
using Prism.Commands;
using Prism.Mvvm;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;

namespace GALNOREL.ViewModels
{
    /// <summary>
    /// The store tab: the products of the store, bought or consumed with a tap.
    /// </summary>
    public class StorePageViewModel : BindableBase
    {
        #region -- Services --
        private readonly IProductsService _productsService;
        #endregion

        #region -- Public Properties --
        private ObservableCollection<ProductViewModel> _productList;
        public ObservableCollection<ProductViewModel> ProductList
        {
            get { return _productList; }
            set { SetProperty(ref _productList, value); }
        }

        private bool _loadingProducts;
        public bool LoadingProducts
        {
            get { return _loadingProducts; }
            set { SetProperty(ref _loadingProducts, value); }
        }
        #endregion

        #region -- Constructors --
        /// <summary>
        /// Starts loading the products at once; the loading is not awaited.
        /// </summary>
        public StorePageViewModel(IProductsService productsService)
        {
            _productsService = productsService;

            ProductList = new ObservableCollection<ProductViewModel>();

            InitializeCommands();
            LoadProducts();
        }
        #endregion

        #region -- Public Commands --
        public DelegateCommand<ProductViewModel> PurchaseOrConsumeCommand { get; protected set; }
        public DelegateCommand RestorePurchasesCommand { get; protected set; }
        #endregion

        #region -- Private Helpers --
        private void InitializeCommands()
        {
            PurchaseOrConsumeCommand = new DelegateCommand<ProductViewModel>(async product =>
            {
                await _productsService.PurchaseOrConsumeProductAsync(product);
                RefreshProductList();
            });

            RestorePurchasesCommand = new DelegateCommand(async () =>
            {
                await _productsService.RestorePurchases(ProductList);
                RefreshProductList();
            });
        }

        /// <summary>
        /// The rows are made again, since the lock of a row is bound to the whole product and does
        /// not follow its State.
        /// </summary>
        private void RefreshProductList()
        {
            ProductList = new ObservableCollection<ProductViewModel>(ProductList);
        }

        private async void LoadProducts()
        {
            LoadingProducts = true;

            var products = await _productsService.GetProductsAsync();
            ProductList = new ObservableCollection<ProductViewModel>(products);

            LoadingProducts = false;
        }
        #endregion
    }
}
