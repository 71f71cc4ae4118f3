/*
 * Keeps one ID/State pair per product in a memory cache that is mirrored to an XML file in
 * PCLStorage local storage. The first read of the property loads the file. If the file is missing
 * or does not deserialize to a list, that read creates the file with an empty list instead.
 * UpdatePurchaseStatusAsync replaces the cache and rewrites the file, and every write serializes
 * the whole cached list.
 */
using PCLStorage;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using System.Xml.Serialization;

namespace GALNOREL.Services
{
    public class PurchaseStatusService : IPurchaseStatusService
    {
        private readonly XmlSerializer _xmlSerializer;
        private readonly IFolder _rootFolder;

        /// <summary>
        /// Stays null until a load or update sets it, and nothing sets it back to null, so the file
        /// is read only while it is still null.
        /// </summary>
        private IList<PurchaseStatusViewModel> _purchaseStatusViewModel;
        public IList<PurchaseStatusViewModel> PurchaseStatusViewModel
        {
            get
            {
                // Blocks on the load so the getter returns a filled list. A failure in the load
                // surfaces from Wait as an AggregateException and can leave the field null.
                if (_purchaseStatusViewModel == null)
                {
                    GetPurchaseStatusViewModelAsync();
                }
                return _purchaseStatusViewModel;
            }
        }

        public PurchaseStatusService()
        {
            _xmlSerializer = new XmlSerializer(typeof(List<PurchaseStatusViewModel>));
            _rootFolder = FileSystem.Current.LocalStorage;
        }

        public async Task UpdatePurchaseStatusAsync(IList<ProductViewModel> products)
        {
            // Replaces the cache rather than merging into it, so products missing from the
            // argument vanish from the cache and the file, and an empty argument stores an empty
            // list.
            _purchaseStatusViewModel = new List<PurchaseStatusViewModel>();
            foreach (var product in products)
            {
                _purchaseStatusViewModel.Add(new PurchaseStatusViewModel { ID = product.ID, State = product.State });
            }
            await SetPurchaseStatusViewModelAsync();
        }

        private void GetPurchaseStatusViewModelAsync()
        {
            // Task.Run takes the async lambda as a Func<Task>, so Wait lasts until the file is
            // read or created.
            Task task = Task.Run(async () =>
            {
                if (await _rootFolder.CheckExistsAsync(ConfigurationManager.AppSettings.PurchaseStatusServiceFile) == ExistenceCheckResult.FileExists)
                {
                    var file = await _rootFolder.GetFileAsync(ConfigurationManager.AppSettings.PurchaseStatusServiceFile);
                    using (var stream = await file.OpenAsync(PCLStorage.FileAccess.Read))
                    {
                        var result = _xmlSerializer.Deserialize(stream);
                        // A result that is not a list, such as null, is replaced by an empty list
                        // written to a new file.
                        if (result is List<PurchaseStatusViewModel>)
                        {
                            _purchaseStatusViewModel = (List<PurchaseStatusViewModel>)result;
                        }
                        else
                        {
                            await CreatePurchaseStatusViewModel();
                        }
                    }
                }
                else
                {
                    await CreatePurchaseStatusViewModel();
                }
            });
            task.Wait();
        }

        private async Task CreatePurchaseStatusViewModel()
        {
            _purchaseStatusViewModel = new List<PurchaseStatusViewModel>();
            await _rootFolder.CreateFileAsync(ConfigurationManager.AppSettings.PurchaseStatusServiceFile, CreationCollisionOption.ReplaceExisting);
            await SetPurchaseStatusViewModelAsync();
        }

        private async Task SetPurchaseStatusViewModelAsync()
        {
            var file = await _rootFolder.GetFileAsync(ConfigurationManager.AppSettings.PurchaseStatusServiceFile);
            using (var stream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
            {
                // Truncates first so that a shorter document does not leave stale bytes behind;
                // for example, writing 200 bytes over a 500-byte file would otherwise keep 300 old
                // bytes after the new XML.
                stream.SetLength(0);
                _xmlSerializer.Serialize(stream, _purchaseStatusViewModel);
            }
        }
    }
}
