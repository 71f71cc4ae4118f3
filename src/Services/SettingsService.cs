/*
 * Loads and saves one SettingsViewModel as XML in a local-storage file named by
 * ConfigurationManager.AppSettings.SettingsServiceFile. The first read of the SettingsViewModel
 * property blocks while that file is read and deserialized. If the file is missing, fails to
 * deserialize or holds another type, default settings are created and written instead. Once a
 * model is held, each PropertyChanged it raises rewrites the whole file, and so does assigning a
 * new model. Saves are not awaited by their callers, so they queue on one semaphore and run in
 * turn.
 */
using System;
using System.Net.Http;
using System.Xml.Serialization;
using System.Threading;
using System.Threading.Tasks;
using GALNOREL.ModelViewModels;
using Xamarin.Forms;
using System.ComponentModel;
using GALNOREL.Interfaces;
using PCLStorage;
using System.Runtime.CompilerServices;

namespace GALNOREL.Services
{
    public class SettingsService : ISettingsService
    {
        private readonly XmlSerializer _xmlSerializer;
        private readonly IFolder _rootFolder;
        private SettingsViewModel _settingsViewModel;
        /// <summary>
        /// Initial and maximum count of one make this a lock that lets only one save write the file
        /// at a time.
        /// </summary>
        private readonly SemaphoreSlim _saving = new SemaphoreSlim(1, 1);

        public SettingsService()
        {
            _xmlSerializer = new XmlSerializer(typeof(SettingsViewModel));

            _rootFolder = FileSystem.Current.LocalStorage;
        }

        public SettingsViewModel SettingsViewModel
        {
            get
            {
                // Loads lazily, so the file is touched only on first access; later reads return
                // the cached model.
                if (_settingsViewModel == null)
                {
                    GetSettingsViewModel();
                }

                return _settingsViewModel;
            }

            set
            {
                _settingsViewModel = value;
                // Subscribing here means later edits to the assigned model are saved, as well as
                // the save started on the next line.
                _settingsViewModel.PropertyChanged += _settingsViewModel_PropertyChanged;
                SetSettingsViewModelAsync();
            }
        }

        private void GetSettingsViewModel()
        {
            var getSettingsViewModelTask = Task.Run(async () =>
            {
                // Any other existence result, such as a missing file, falls through to creating
                // defaults.
                if (await _rootFolder.CheckExistsAsync(ConfigurationManager.AppSettings.SettingsServiceFile) == ExistenceCheckResult.FileExists)
                {
                    var file = await _rootFolder.GetFileAsync(ConfigurationManager.AppSettings.SettingsServiceFile);

                    using (System.IO.Stream fileStream = await file.OpenAsync(FileAccess.Read))
                    {
                        try
                        {
                            var viewModelObject = _xmlSerializer.Deserialize(fileStream);

                            // A file that deserializes to some other type is treated like an
                            // unreadable one and replaced by defaults.
                            if (viewModelObject is SettingsViewModel settingsViewModel)
                            {
                                _settingsViewModel = settingsViewModel;
                            }
                            else
                            {
                                // Closed first: the file can't be replaced while it is open.
                                fileStream.Dispose();
                                await CreateSettingsViewModel();
                            }
                        }
                        catch (Exception)
                        {
                            // Any deserialization error discards the stored settings and writes
                            // defaults over the file.
                            fileStream.Dispose();
                            await CreateSettingsViewModel();
                        }
                    }
                }
                else
                {
                    await CreateSettingsViewModel();
                }

                // Runs for loaded and newly created models alike, so changes to either are saved.
                if (_settingsViewModel != null)
                {
                    _settingsViewModel.PropertyChanged += _settingsViewModel_PropertyChanged;
                }
            });

            // Blocks the calling thread until loading finishes, so the getter never returns before
            // _settingsViewModel is set.
            getSettingsViewModelTask.Wait();
        }

        private void _settingsViewModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            SetSettingsViewModelAsync();
        }

        /// <summary>
        /// Builds default settings and makes them the stored file's content.
        /// </summary>
        private async Task CreateSettingsViewModel()
        {
            var useDefaultVideoPlayer = true;

            // On Android the default player is used only when IsVLCInstalled reports false; on
            // every other platform it stays true.
            if (Device.RuntimePlatform == Device.Android)
            {
                useDefaultVideoPlayer = !DependencyService.Get<IExternalVideosService>().IsVLCInstalled();
            }

            _settingsViewModel = new SettingsViewModel() { UseDefaultVideoPlayer = useDefaultVideoPlayer };

            // Ensures the file exists, empty, before the save, because the save opens it with
            // GetFileAsync rather than creating it.
            await _rootFolder.CreateFileAsync(ConfigurationManager.AppSettings.SettingsServiceFile, CreationCollisionOption.ReplaceExisting);
            await SetSettingsViewModelAsync();
        }

        private async Task SetSettingsViewModelAsync()
        {
            // Saves are not awaited by their callers: one at a time, so they don't open the file
            // at once.
            await _saving.WaitAsync();
            try
            {
                var file = await _rootFolder.GetFileAsync(ConfigurationManager.AppSettings.SettingsServiceFile);

                using (System.IO.Stream fileStream = await file.OpenAsync(FileAccess.ReadAndWrite))
                {
                    // Truncates first so that, when new XML is shorter than the old, no trailing
                    // bytes of the old content are left behind.
                    fileStream.SetLength(0);
                    _xmlSerializer.Serialize(fileStream, _settingsViewModel);
                }
            }
            finally
            {
                // Released in finally so a failed save does not block every later save.
                _saving.Release();
            }
        }
    }
}
