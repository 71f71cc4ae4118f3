/*
 * Wraps the in-app billing plugin to load the store catalogue into product view models, restore
 * and buy purchases, and answer whether a package is owned. GetProductsAsync stores its list in
 * _products, which GetProduct, IsPackagePurchased, IsAdsRemoved and PurchaseOrConsumeProductAsync
 * then read, so those see nothing until it has run. Each billing operation connects, does its
 * work, shows an alert on host or connection exceptions, swallows any other exception, then
 * disconnects and rethrows only a disconnect failure. The ten-videos product is bought and
 * consumed and then credits shared videos through the options service, while other products are
 * bought and their state stored; the purchase status service persists states after restores and
 * purchases.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.InAppBilling;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using Prism.Services;
using Prism.Events;
using GALNOREL.Exceptions;
using System.Runtime.ExceptionServices;
using Xamarin.Forms;
using GALNOREL.Resources;
using Plugin.InAppBilling.Abstractions;

namespace GALNOREL.Services
{
    public class ProductsService : IProductsService
	{
		#region Fields

		readonly IPageDialogService _pageDialogService;
		readonly IEventAggregator _eventAggregator;
		readonly IInAppBillingVerifyPurchase _verifyPurchase;
		readonly IOptionsService _optionsService;
		readonly IPurchaseStatusService _purchaseStatusService;

		/// <summary>
		/// Product list cached by GetProductsAsync; null before its first successful run, so
		/// lookups return null and purchase checks return false until then.
		/// </summary>
		IList<ProductViewModel> _products;

		#endregion

		#region Properties

		public bool IsAdsRemoved
		{
			// Reads the cached list only, so this stays false until GetProductsAsync has loaded
			// the remove-ads product with state Purchased.
			get { return IsPackagePurchased(ConfigurationManager.AppSettings.RemoveAdsProductID); }
		}

		public Color DefaultPackageColor
		{
			get { return Color.FromRgb(71, 64, 64); }
		}

		public IList<Color> PackageColors
		{
			get
			{
				// A new list is built on every get; entries 0 to 3 are used as the colours of
				// packages 1 to 4 in GetProductsAsync.
				var items = new List<Color>();
				items.Add(Color.FromRgb(67, 157, 215));
				items.Add(Color.FromRgb(107, 190, 69));
				items.Add(Color.FromRgb(237, 232, 38));
				items.Add(Color.FromRgb(238, 32, 43));
				return items;
			}
		}

		#endregion

		#region Constructors

		public ProductsService(
			IPageDialogService pageDialogService,
			IEventAggregator eventAggregator,
			IInAppBillingVerifyPurchase verifyPurchase,
			IOptionsService optionsService,
			IPurchaseStatusService purchaseStatusService)
		{
			_pageDialogService = pageDialogService;
			_eventAggregator = eventAggregator;
			_verifyPurchase = verifyPurchase;
			_optionsService = optionsService;
			_purchaseStatusService = purchaseStatusService;
		}

		#endregion

		#region  IProductsService Implementation

		/// <summary>
		/// True only when the cached product's state is exactly Purchased; an unknown id, an
		/// unloaded cache or a Consumed state all give false.
		/// </summary>
		public bool IsPackagePurchased(string packageID)
		{
			var isPackageInstalled = false;

			var product = GetProduct(packageID);
			if (product != null)
			{
				isPackageInstalled = product.State == PurchaseState.Purchased;
			}

			return isPackageInstalled;
		}

		/// <summary>
		/// Query backend to get products.
		/// </summary>
		/// <returns></returns>
		public async Task<IList<ProductViewModel>> GetProductsAsync()
		{
			var products = new List<ProductViewModel>();

			string[] productIds;

			// iOS asks the store only for the remove-ads product, while other platforms also ask
			// for the ten-videos consumable.
			if(Device.RuntimePlatform == Device.iOS)
			{
                productIds = new[] {
                                    ConfigurationManager.AppSettings.RemoveAdsProductID,
                                    };
			}
			else
			{
                productIds = new[] {
                                    ConfigurationManager.AppSettings.RemoveAdsProductID,
                                    ConfigurationManager.AppSettings.TenSharedVideosMoreProductID
                                    };
			}



			// Set only by a failing DisconnectAsync; errors from the main work are turned into
			// errorCategory or ignored instead.
			object exception = null;
			int errorCategory = 0; // 0: no error, 1: HostNotReachableException, 2: InternetConnectionException

			try
			{
				// When ConnectAsync returns false nothing is queried, and the empty list is still
				// cached and returned below.
				if (await CrossInAppBilling.Current.ConnectAsync())
				{
					// Get Package 0
					var productsInfo = await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase, productIds);
					// Products are added in the reverse of the order the store returned them.
					foreach (var item in productsInfo.Reverse())
					{
						var name = string.Empty;
						if (Device.RuntimePlatform == Device.iOS)
						{
							name = item.Name;
						}
						else
						{
							// Keeps the text before the first '(' minus one more character. For
							// "Remove Ads (App)", IndexOf gives 11 and Substring(0, 10) gives
							// "Remove Ads".
							name = item.Name.Substring(0, item.Name.IndexOf('(') - 1);
						}

						// Price joins the localized price and the currency code with no separator.
						products.Add(new ProductViewModel(_eventAggregator)
						{
							ID = item.ProductId,
							Name = name,
							Description = item.Description,
							Price = item.LocalizedPrice + item.CurrencyCode,
							Color = DefaultPackageColor
						});
					}

					// Get Package X
					var num = 1;
					// Asks for package ids built from PackageXProductID with num = 1, 2, 3 and so
					// on, one per query, and stops at the first number that returns no product or
					// whose query throws.
					var hasMorePackages = true;
					while (hasMorePackages)
					{
						var productID = string.Format(ConfigurationManager.AppSettings.PackageXProductID, num);
						productIds = new[] { productID };

						IEnumerable<InAppBillingProduct> productInfo = null;
						try
						{
							productInfo = (await CrossInAppBilling.Current.GetProductInfoAsync(ItemType.InAppPurchase, productIds));
						}
						catch (Exception)
						{
						}

						if (productInfo != null && productInfo.Count() > 0)
						{
							foreach (var item in productInfo)
							{
								var name = string.Empty;
								if (Device.RuntimePlatform == Device.iOS)
								{
									name = item.Name;
								}
								else
								{
									name = item.Name.Substring(0, item.Name.IndexOf('(') - 1);
								}

								var color = DefaultPackageColor;
								// Package num uses PackageColors[num - 1]; for num = 3 that is
								// index 2, the third colour, and from package 5 on the index is
								// past the four colours so DefaultPackageColor stays.
								var index = num - 1;
								if (PackageColors.Count > index)
								{
									color = PackageColors[index];
								}

								products.Add(new ProductViewModel(_eventAggregator)
								{
									ID = item.ProductId,
									Name = name,
									Description = item.Description,
									Price = item.LocalizedPrice + item.CurrencyCode,
									Color = color
								});
							}

							num++;
						}
						else
						{
							hasMorePackages = false;
						}
					}
					// Overlays the states held by the purchase status service onto the freshly
					// loaded products, matched by ID; this only runs after a successful connect
					// and full load.
					UpdatePurchaseStatusFromFile(products);
				}
				productIds = null;
			}
			catch (HostNotReachableException)
			{
				errorCategory = 1;
			}
			catch (InternetConnectionException)
			{
				errorCategory = 2;
			}
			catch (Exception)
			{
			}

			// Host and connection errors clear whatever was gathered, so an empty list is cached;
			// any other exception keeps the products added before it.
			switch (errorCategory)
			{
				case 1:
					products.Clear();
					await _pageDialogService.DisplayAlertAsync(AppResources.CanNotVerifyInServerTitle, AppResources.CanNotVerifyInServerBody, AppResources.OK);
					break;
				case 2:
					products.Clear();
					await _pageDialogService.DisplayAlertAsync(AppResources.CanNotVerifyInServerTitle, AppResources.CanNotVerifyInServerBody, AppResources.OK);
					break;
			}
			// Disconnect is attempted whatever happened above; if it throws, the exception is
			// rethrown with its original stack trace and _products is left unchanged.
			try
			{
				await CrossInAppBilling.Current.DisconnectAsync();
			}
			catch (Exception e)
			{
				exception = e;
			}

			if (exception != null)
			{
				var capturedException = exception as Exception;
				if (capturedException != null)
				{
					ExceptionDispatchInfo.Capture(capturedException).Throw();
				}
				else
				{
					throw (Exception)exception;
				}
			}

			_products = products;

			return products;
		}

		/// <summary>
		/// Restore Purchases done by user.
		/// </summary>
		/// <param name="products">Products.</param>
		/// <returns></returns>
		public async Task<bool> RestorePurchases(IList<ProductViewModel> products)
		{
			// Becomes true as soon as the store returns any purchase, even one that matches none
			// of the given products.
			var result = false;
			object exception = null;
			int errorCategory = 0; // 0: no error, 1: HostNotReachableException, 2: InternetConnectionException
			try
			{
				if (await CrossInAppBilling.Current.ConnectAsync())
				{
					var purchases = await CrossInAppBilling.Current.GetPurchasesAsync(ItemType.InAppPurchase, _verifyPurchase);
					foreach (var purchase in purchases)
					{
						result = true;
						// Purchases whose product id is not in the given list are skipped.
						var product = products.Where(p => p.ID == purchase.ProductId).FirstOrDefault();
						if (product != null)
						{
							product.State = purchase.State;
							product.Payload = purchase.Payload;

							// A restored consumable is consumed again; ConsumeProductAsync opens
							// and closes its own connection while this one is still open, and no
							// shared videos are credited on this path.
							if (IsProductToBeConsumed(product))
							{
								await ConsumeProductAsync(product);
							}
						}
					}
					// Persists the states of the list passed in; skipped when the connect fails or
					// an exception occurs first.
					await _purchaseStatusService.UpdatePurchaseStatusAsync(products);
				}
			}
			catch (HostNotReachableException)
			{
				errorCategory = 1;
			}
			catch (InternetConnectionException)
			{
				errorCategory = 2;
			}
			catch (Exception)
			{
			}

			switch (errorCategory)
			{
				case 1:
					await _pageDialogService.DisplayAlertAsync(AppResources.CanNotVerifyInServerTitle, AppResources.CanNotVerifyInServerBody, AppResources.OK);
					break;
				case 2:
					await _pageDialogService.DisplayAlertAsync(AppResources.CanNotVerifyInServerTitle, AppResources.CanNotVerifyInServerBody, AppResources.OK);
					break;
			}
			try
			{
				await CrossInAppBilling.Current.DisconnectAsync();
			}
			catch (Exception e)
			{
				exception = e;
			}

			if (exception != null)
			{
				var capturedException = exception as Exception;
				if (capturedException != null)
				{
					ExceptionDispatchInfo.Capture(capturedException).Throw();
				}
				else
				{
					throw (Exception)exception;
				}
			}

			return result;
		}


		/// <summary>
		/// Purchases the or consume the product.
		/// </summary>
		/// <returns>The or consume product async.</returns>
		/// <param name="product">Product.</param>
		public async Task<bool> PurchaseOrConsumeProductAsync(ProductViewModel product)
		{
			var result = false;
			// The consumable branch credits shared videos only when the consume step reports
			// success.
			if (IsProductToBeConsumed(product))
			{
				result = await ConsumeProductAsync(product);
				if (result)
				{
					await UpdateStatusWithConsumedProduct(product);
				}

			}
			else
			{
				result = await PurchaseProductAsync(product);
			}

			// Persists the cached list, so changes to product are saved only when product is one
			// of the cached instances.
			await _purchaseStatusService.UpdatePurchaseStatusAsync(_products);

			return result;
		}

		/// <summary>
		/// Consumes the product async.
		/// </summary>
		/// <returns>The product async.</returns>
		/// <param name="product">Product.</param>
		public async Task<bool> ConsumeProductAsync(ProductViewModel product)
		{
			var result = false;
			object exception = null;
			int errorCategory = 0; // 0: no error, 1: HostNotReachableException, 2: InternetConnectionException
			try
			{
				if (await CrossInAppBilling.Current.ConnectAsync())
				{
					// An existing payload, such as one set by RestorePurchases, is reused;
					// otherwise a new GUID is used.
					if (string.IsNullOrWhiteSpace(product.Payload))
					{
						product.Payload = Guid.NewGuid().ToString();
					}
					var purchase = await CrossInAppBilling.Current.PurchaseAsync(product.ID, ItemType.InAppPurchase, product.Payload, _verifyPurchase);
					if (purchase != null)
					{
						// On Android success needs the consume call by purchase token to return
						// non-null, which also sets Consumed and clears Payload; on other
						// platforms a non-null purchase is enough and the product's state and
						// payload are left as they were.
						if (Device.RuntimePlatform == Device.Android)
						{
							if (await CrossInAppBilling.Current.ConsumePurchaseAsync(purchase.ProductId, purchase.PurchaseToken) != null)
							{
								product.State = PurchaseState.Consumed;
								product.Payload = string.Empty;
								result = true;
							}
						}
						else
						{
							result = true;
						}
					}
				}
			}
			catch (HostNotReachableException)
			{
				errorCategory = 1;
			}
			catch (InternetConnectionException)
			{
				errorCategory = 2;
			}
			catch (Exception)
			{
			}

			switch (errorCategory)
			{
				case 1:
					await _pageDialogService.DisplayAlertAsync(AppResources.CanNotVerifyInServerTitle, AppResources.CanNotVerifyInServerBody, AppResources.OK);
					break;
				case 2:
					await _pageDialogService.DisplayAlertAsync(AppResources.CanNotVerifyInServerTitle, AppResources.CanNotVerifyInServerBody, AppResources.OK);
					break;
			}
			try
			{
				await CrossInAppBilling.Current.DisconnectAsync();
			}
			catch (Exception e)
			{
				exception = e;
			}

			if (exception != null)
			{
				var capturedException = exception as Exception;
				if (capturedException != null)
				{
					ExceptionDispatchInfo.Capture(capturedException).Throw();
				}
				else
				{
					throw (Exception)exception;
				}
			}

			return result;
		}

		/// <summary>
		/// Gets the product.
		/// </summary>
		/// <returns>The product.</returns>
		/// <param name="productID">Product ID.</param>
		public ProductViewModel GetProduct(string productID)
		{
			// Returns null when the cache is not loaded, the id is blank or nothing matches; with
			// duplicate ids the first match wins.
			ProductViewModel product = null;

			if (_products != null && !string.IsNullOrWhiteSpace(productID))
			{
				product = _products.Where(p => p.ID == productID).FirstOrDefault();
			}

			return product;
		}

		#endregion


		#region Private Methods

		/// <summary>
		/// Buy the product.
		/// </summary>
		/// <returns>The product async.</returns>
		/// <param name="product">Product.</param>
		async Task<bool> PurchaseProductAsync(ProductViewModel product)
		{
			var result = false;
			object exception = null;
			int errorCategory = 0; // 0: no error, 1: HostNotReachableException, 2: InternetConnectionException
			try
			{
				if (await CrossInAppBilling.Current.ConnectAsync())
				{
					// Each call sends a new GUID as the payload, and the product's payload is then
					// replaced by the one the returned purchase carries.
					var purchase = await CrossInAppBilling.Current.PurchaseAsync(product.ID, ItemType.InAppPurchase, Guid.NewGuid().ToString(), _verifyPurchase);
					if (purchase != null)
					{
						product.State = purchase.State;
						product.Payload = purchase.Payload;
						result = true;
					}
				}
			}
			catch (HostNotReachableException)
			{
				errorCategory = 1;
			}
			catch (InternetConnectionException)
			{
				errorCategory = 2;
			}
			catch (Exception)
			{
			}

			switch (errorCategory)
			{
				case 1:
					await _pageDialogService.DisplayAlertAsync(AppResources.CanNotVerifyInServerTitle, AppResources.CanNotVerifyInServerBody, AppResources.OK);
					break;
				case 2:
					await _pageDialogService.DisplayAlertAsync(AppResources.CanNotVerifyInServerTitle, AppResources.CanNotVerifyInServerBody, AppResources.OK);
					break;
			}
			try
			{
				await CrossInAppBilling.Current.DisconnectAsync();
			}
			catch (Exception e)
			{
				exception = e;
			}

			if (exception != null)
			{
				var capturedException = exception as Exception;
				if (capturedException != null)
				{
					ExceptionDispatchInfo.Capture(capturedException).Throw();
				}
				else
				{
					throw (Exception)exception;
				}
			}

			return result;
		}

		/// <summary>
		/// Determines whether is product to be consumed the specified product.
		/// </summary>
		/// <returns><c>true</c> if is product to be consumed the specified product; otherwise, <c>false</c>.</returns>
		/// <param name="product">Product.</param>
		bool IsProductToBeConsumed(ProductViewModel product)
		{
			bool result = false;

			// Only the ten-videos product counts as consumable; every other id is a one-time
			// purchase.
			if (product.ID == ConfigurationManager.AppSettings.TenSharedVideosMoreProductID)
			{
				result = true;
			}

			return result;
		}

		/// <summary>
		/// Updates the status with consumed product.
		/// </summary>
		/// <returns>The status with consumed product.</returns>
		/// <param name="product">Product.</param>
		async Task UpdateStatusWithConsumedProduct(ProductViewModel product)
		{
			// Checks again that the product is the consumable and then adds 10 shared videos.
			if (IsProductToBeConsumed(product))
			{
				await _optionsService.AddSharedVideoAsync(10);
			}
		}

		void UpdatePurchaseStatusFromFile(List<ProductViewModel> products)
		{
			// Products with no saved status keep the state from the store, and saved entries with
			// no matching product are ignored.
			foreach (var purchaseStatus in _purchaseStatusService.PurchaseStatusViewModel)
			{
				var product = products.Where(p => p.ID == purchaseStatus.ID).FirstOrDefault();
				if (product != null)
				{
					product.State = purchaseStatus.State;
				}
			}
		}
		#endregion
    }
}
