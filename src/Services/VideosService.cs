using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using PCLStorage;
using Prism.Events;
using Prism.Navigation;
using GALNOREL.Events;
using GALNOREL.Extensions;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using Xamarin.Forms;

namespace GALNOREL.Services
{
    /// <summary>
    /// Keeps the videos in LocalStorage: the video in AppSettings.VideosFolder and the photo it was
    /// made from, its thumbnail, in AppSettings.ThumbnailsFolder. Both files are named
    /// "{creation time in AppSettings.DateTimeFormat}_{title, escaped as in a URI}", so the title
    /// and the creation time are read back from the names after a restart.
    /// </summary>
    public class VideosService : IVideosService
    {
        private const string VideoExtension = ".mp4";
        private const string ThumbnailExtension = ".jpg";

        private readonly ISettingsService _settingsService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IFolder _rootFolder;

        public VideosService(ISettingsService settingsService, IEventAggregator eventAggregator)
        {
            _settingsService = settingsService;
            _eventAggregator = eventAggregator;
            _rootFolder = FileSystem.Current.LocalStorage;
        }

        /// <summary>
        /// The stored videos, newest first; files with names of another form are left out.
        /// </summary>
        public async Task<IList<VideoViewModel>> GetVideosAsync()
        {
            var videos = new List<VideoViewModel>();
            var thumbnailsFolder = await GetThumbnailsFolderAsync();

            foreach (var file in await (await GetVideosFolderAsync()).GetFilesAsync())
            {
                var fileName = Path.GetFileNameWithoutExtension(file.Name);
                var separator = fileName.IndexOf('_');
                DateTime creationDateTime;

                if (Path.GetExtension(file.Name) == VideoExtension && separator > 0 &&
                    DateTime.TryParseExact(fileName.Substring(0, separator), ConfigurationManager.AppSettings.DateTimeFormat,
                        CultureInfo.InvariantCulture, DateTimeStyles.None, out creationDateTime))
                {
                    videos.Add(new VideoViewModel
                    {
                        Title = Uri.UnescapeDataString(fileName.Substring(separator + 1)),
                        CreationDateTime = creationDateTime,
                        FileName = fileName,
                        ImagePath = ImageSource.FromFile(Path.Combine(thumbnailsFolder.Path, fileName + ThumbnailExtension))
                    });
                }
            }

            return videos.OrderByDescending(v => v.CreationDateTime).ToList();
        }

        /// <summary>
        /// Stores the video and its thumbnail; the returned video is marked new.
        /// </summary>
        public async Task<VideoViewModel> CreateVideoAsync(string title, byte[] videoArray, byte[] thumbnailArray)
        {
            // The time goes through its text form so it matches what GetVideosAsync reads back.
            var timeStamp = DateTime.Now.ToString(ConfigurationManager.AppSettings.DateTimeFormat, CultureInfo.InvariantCulture);
            var fileName = timeStamp + "_" + Uri.EscapeDataString(title ?? string.Empty);

            var videoFile = await (await GetVideosFolderAsync()).CreateFileAsync(fileName + VideoExtension, CreationCollisionOption.ReplaceExisting);
            await WriteAllBytesAsync(videoFile, videoArray);

            var thumbnailFile = await (await GetThumbnailsFolderAsync()).CreateFileAsync(fileName + ThumbnailExtension, CreationCollisionOption.ReplaceExisting);
            await WriteAllBytesAsync(thumbnailFile, thumbnailArray);

            return new VideoViewModel
            {
                Title = title,
                CreationDateTime = DateTime.ParseExact(timeStamp, ConfigurationManager.AppSettings.DateTimeFormat, CultureInfo.InvariantCulture),
                FileName = fileName,
                ImagePath = ImageSource.FromFile(thumbnailFile.Path),
                IsNew = true
            };
        }

        /// <summary>
        /// Removes the video and its thumbnail; false when a file could not be removed.
        /// </summary>
        public async Task<bool> DeleteVideoAsync(VideoViewModel video)
        {
            var result = false;

            try
            {
                await DeleteFileAsync(await GetVideosFolderAsync(), video.FileName + VideoExtension);
                await DeleteFileAsync(await GetThumbnailsFolderAsync(), video.FileName + ThumbnailExtension);
                result = true;
            }
            catch (Exception) { }

            return result;
        }

        /// <summary>
        /// Android plays a copy of the video in the phone's player, the default one or VLC as the
        /// settings say; other platforms open the app's own player page with the video's path.
        /// </summary>
        public async Task PlayVideoAsync(VideoViewModel video)
        {
            var videoFile = await (await GetVideosFolderAsync()).GetFileAsync(video.FileName + VideoExtension);

            if (Device.RuntimePlatform == Device.Android)
            {
                var externalVideosService = DependencyService.Get<IExternalVideosService>();
                var filePath = externalVideosService.SaveExternalVideo(await ReadAllBytesAsync(videoFile));
                externalVideosService.PlayExternalVideo(filePath, _settingsService.SettingsViewModel.UseDefaultVideoPlayer);
            }
            else
            {
                _eventAggregator.GetEvent<NavigateToPageEvent>().Publish(new NavigateToPageEventArgs
                {
                    PageName = "MediaFormsPage",
                    NavigationParameters = new NavigationParameters { { "VideoPath", videoFile.Path } }
                });
            }
        }

        public async Task ShareVideoAsync(VideoViewModel video)
        {
            var videoFile = await (await GetVideosFolderAsync()).GetFileAsync(video.FileName + VideoExtension);
            DependencyService.Get<IExternalVideosService>().ShareVideo(await ReadAllBytesAsync(videoFile));
        }

        private async Task<IFolder> GetVideosFolderAsync()
        {
            return await _rootFolder.CreateFolderAsync(ConfigurationManager.AppSettings.VideosFolder, CreationCollisionOption.OpenIfExists);
        }

        private async Task<IFolder> GetThumbnailsFolderAsync()
        {
            return await _rootFolder.CreateFolderAsync(ConfigurationManager.AppSettings.ThumbnailsFolder, CreationCollisionOption.OpenIfExists);
        }

        private async Task DeleteFileAsync(IFolder folder, string name)
        {
            if (await folder.CheckExistsAsync(name) == ExistenceCheckResult.FileExists)
            {
                await (await folder.GetFileAsync(name)).DeleteAsync();
            }
        }

        private async Task WriteAllBytesAsync(IFile file, byte[] bytes)
        {
            using (var stream = await file.OpenAsync(PCLStorage.FileAccess.ReadAndWrite))
            {
                stream.SetLength(0);
                await stream.WriteAsync(bytes, 0, bytes.Length);
            }
        }

        private async Task<byte[]> ReadAllBytesAsync(IFile file)
        {
            using (var stream = await file.OpenAsync(PCLStorage.FileAccess.Read))
            {
                return stream.ToArray();
            }
        }
    }
}
