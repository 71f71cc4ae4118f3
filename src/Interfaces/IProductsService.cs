/*
 * In-app purchase access: lists products, restores them, purchases or consumes them, and answers
 * whether ads are removed or a package has been bought.
 */
using GALNOREL.ModelViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNOREL.Interfaces
{
    public interface IProductsService
    {
        bool IsAdsRemoved { get; }

        Color DefaultPackageColor { get; }
        
        Task<IList<ProductViewModel>> GetProductsAsync();

        Task<bool> RestorePurchases(IList<ProductViewModel> products);

        Task<bool> PurchaseOrConsumeProductAsync(ProductViewModel product);

        Task<bool> ConsumeProductAsync(ProductViewModel product);

        bool IsPackagePurchased(string packageID);

        /// <summary>
        /// Looks up a single product by its id string.
        /// </summary>
        ProductViewModel GetProduct(string productID);
    }
}
