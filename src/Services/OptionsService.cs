/*
 * Keeps a shared-video count in an XML file in local storage and caches it in memory. Reading the
 * property loads the count on first use, either by deserializing the file or by creating a new
 * file holding an empty count. Adding videos changes the cached count and writes it back to the
 * file. AddSharedVideoAsync uses the cached field directly, so the property must be read first.
 */
using System;
using System.Threading.Tasks;
using System.Xml.Serialization;
using PCLStorage;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;

namespace GALNOREL.Services
{
    public class OptionsService : IOptionsService
    {
        private readonly XmlSerializer _xmlSerializer;
        private readonly IFolder _rootFolder;

        private SharedVideosViewModel _sharedVideosViewModel;
        public SharedVideosViewModel SharedVideosViewModel
        {
            get
            {
                // The file is read only once; later reads return the cached model.
                if (_sharedVideosViewModel == null)
                    GetSharedVideosViewModel();

                return _sharedVideosViewModel;
            }
        }

        public OptionsService()
        {
            _xmlSerializer = new XmlSerializer(typeof(SharedVideosViewModel));
            _rootFolder = FileSystem.Current.LocalStorage;
        }

        public async Task AddSharedVideoAsync(int numSharedVideosMore = 1)
        {
            // With Number at 3 and the default argument, Number becomes 4 and the whole model is
            // written back to the file.
            _sharedVideosViewModel.Number += numSharedVideosMore;
            await SetSharedVideosViewModelAsync();
        }

        private void GetSharedVideosViewModel()
        {
            // The synchronous getter needs the async storage calls, so it runs them on a pool
            // thread and blocks until they finish.
            var runner = Task.Run(async () =>
            {
                // Any result other than FileExists leads to creating a new file.
                var fileExists = (await _rootFolder.CheckExistsAsync(ConfigurationManager.AppSettings.OptionsServiceFile)) == ExistenceCheckResult.FileExists;

                if (fileExists)
                    using (var stream = await (await _rootFolder.GetFileAsync(ConfigurationManager.AppSettings.OptionsServiceFile)).OpenAsync(FileAccess.Read))
                    {
                        object serializationResult = null;
                        try
                        {
                            // XmlSerializer reports malformed content with
                            // InvalidOperationException, which leaves the result null and sends it
                            // to the fallback.
                            serializationResult = _xmlSerializer.Deserialize(stream);
                        }
                        catch (InvalidOperationException) { }

                        // A file that is not valid XML or deserializes to anything other than
                        // SharedVideosViewModel is replaced with a fresh, empty count.
                        if (serializationResult is SharedVideosViewModel viewModel)
                            _sharedVideosViewModel = viewModel;
                        else
                        {
                            // Closed first: the file can't be replaced while it is open.
                            stream.Dispose();
                            await CreateSharedVideosViewModel();
                        }
                    }
                else
                    await CreateSharedVideosViewModel();
            });

            runner.Wait();
        }

        private async Task CreateSharedVideosViewModel()
        {
            _sharedVideosViewModel = new SharedVideosViewModel();
            // ReplaceExisting discards any old content before the new model is written.
            await _rootFolder.CreateFileAsync(ConfigurationManager.AppSettings.OptionsServiceFile, CreationCollisionOption.ReplaceExisting);
            await SetSharedVideosViewModelAsync();
        }

        private async Task SetSharedVideosViewModelAsync()
        {
            using (var stream = await (await _rootFolder.GetFileAsync(ConfigurationManager.AppSettings.OptionsServiceFile)).OpenAsync(FileAccess.ReadAndWrite))
                _xmlSerializer.Serialize(stream, _sharedVideosViewModel);
        }
    }
}
