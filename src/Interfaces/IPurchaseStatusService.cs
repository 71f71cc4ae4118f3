/*
 * Holds one purchase status view model per entry and refreshes them asynchronously from a list of
 * products.
 */
using GALNOREL.ModelViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALNOREL.Interfaces
{
    public interface IPurchaseStatusService
    {
        IList<PurchaseStatusViewModel> PurchaseStatusViewModel { get; }

        Task UpdatePurchaseStatusAsync(IList<ProductViewModel> products);
    }
}
