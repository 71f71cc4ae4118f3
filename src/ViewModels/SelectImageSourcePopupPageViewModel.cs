/*
 * Lets the user pick a gallery photo or take one with the camera, resize it, and announce the
 * result. Each command is enabled only when the media plugin reports support, starts closing every
 * popup, asks the permission service for access and then gets the photo. Its bytes go to the
 * platform IImageResizer, and the result is stored here along with an ImageSource that reads it. A
 * payload-free ImagePathSelectedEvent tells subscribers to read both properties from this view
 * model, and any exception shows a general error alert.
 */
using Plugin.Media;
using Plugin.Media.Abstractions;

using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Services;

using Rg.Plugins.Popup.Services;

using GALNOREL.Enums;
using GALNOREL.Events;
using GALNOREL.Extensions;
using GALNOREL.Interfaces;
using GALNOREL.Resources;

using System;
using System.IO;
using System.Threading.Tasks;

using Xamarin.Forms;

namespace GALNOREL.ViewModels
{
    public class SelectImageSourcePopupPageViewModel : BindableBase
    {
        #region -- Public Properties --
        private readonly IPermissionService _permissionService;
        private readonly IEventAggregator _eventAggregator;
        private readonly IPageDialogService _pageDialogService;
        
        /// <summary>
        /// Plain auto-properties with no change notice; a denied permission or cancelled pick sets
        /// ImagePath to null but leaves ImageByteArray as it was.
        /// </summary>
        public ImageSource ImagePath { get; set; }
        public byte[] ImageByteArray { get; set; }
        #endregion

        #region -- Constructors --
        public SelectImageSourcePopupPageViewModel(IPermissionService permissionService,
                                                   IEventAggregator eventAggregator,
                                                   IPageDialogService pageDialogService)
        {
            _permissionService = permissionService;
            _eventAggregator = eventAggregator;
            _pageDialogService = pageDialogService;

            InitializeCommands();
        }
        #endregion
        
        public DelegateCommand FromGalleryCommand { get; protected set; }
        public DelegateCommand FromCameraCommand { get; protected set; }
        private void InitializeCommands()
        {
            // The second lambda is the CanExecute check, read from the media plugin; nothing in
            // this class raises CanExecuteChanged.
            FromGalleryCommand = new DelegateCommand(() => 
            {
                SelectImageFromGallery();
            }, () =>
                   CrossMedia.Current.IsPickPhotoSupported);
                
            FromCameraCommand = new DelegateCommand(() => 
            {
                TakeImageFromCamera();
            }, () =>
                   CrossMedia.Current.IsCameraAvailable && CrossMedia.Current.IsTakePhotoSupported);
        }
        
        private async void TakeImageFromCamera()
        {
            try
            {
                // Close is not awaited, so the popup starts closing while the permission request
                // and camera proceed.
                Close();
                
                var permissionsGranted = await _permissionService.GrantCameraPermissions();
                if (permissionsGranted)
                {
                    var options = new StoreCameraMediaOptions
                    {
                        AllowCropping = true,
                        SaveMetaData = false
                    };
                    
                    var image = await CrossMedia.Current.TakePhotoAsync(options);
                    // A null result takes the else branch, clearing ImagePath without publishing
                    // the event.
                    if (image != null)
                    {
                        var imageFormat = GetImageFormat(image);
                        // Resized with 400 and 600 as the size arguments; the byte array is kept
                        // so the image can be re-read later. The photo and its stream are released
                        // once read.
                        using (image)
                        using (var stream = image.GetStream())
                        {
                            ImageByteArray = await DependencyService.Get<IImageResizer>().ResizeImageAsync(stream.ToArray(), 400, 600, imageFormat);
                        }
                        // The factory reads ImageByteArray when the image loads, not now, and
                        // opens a fresh MemoryStream each time; a later pick that replaces the
                        // array changes what this earlier source shows.
                        ImagePath = ImageSource.FromStream(() => new MemoryStream(ImageByteArray));
                        _eventAggregator.GetEvent<ImagePathSelectedEvent>().Publish();
                    }
                    else
                    {
                        ImagePath = null;
                    }
                }
                else
                {
                    ImagePath = null;
                }
            }
            catch (Exception)
            {
                await DisplayGeneralError();
            }
        }

        /// <summary>
        /// Follows the same steps as TakeImageFromCamera, but asks for gallery permission, picks an
        /// existing photo and sets no cropping option.
        /// </summary>
        private async void SelectImageFromGallery()
        {
            try
            {
                Close();
                
                var permissionsGranted = await _permissionService.GrantGalleryPermissions();
                if (permissionsGranted)
                {
                    var options = new PickMediaOptions
                    {
                        SaveMetaData = false
                    };

                    var image = await CrossMedia.Current.PickPhotoAsync(options);
                    if (image != null)
                    {
                        var imageFormat = GetImageFormat(image);
                        using (image)
                        using (var stream = image.GetStream())
                        {
                            ImageByteArray = await DependencyService.Get<IImageResizer>().ResizeImageAsync(stream.ToArray(), 400, 600, imageFormat);
                        }
                        ImagePath = ImageSource.FromStream(() => new MemoryStream(ImageByteArray));
                        _eventAggregator.GetEvent<ImagePathSelectedEvent>().Publish();
                    }
                    else
                    {
                        ImagePath = null;
                    }
                }
                else
                {
                    ImagePath = null;
                }
            }
            catch (Exception)
            {
                await DisplayGeneralError();
            }
        }
        
        private async void Close()
        {
            await PopupNavigation.PopAllAsync(true);
        }
        
        /// <summary>
        /// Chooses the format from the file extension alone, case-insensitively: "IMG_1.PNG" lowers
        /// to "img_1.png" and gives PNG, while ".jpeg", ".heic" or no extension all fall back to
        /// JPG.
        /// </summary>
        private EImageFormat GetImageFormat(MediaFile image)
        {
            var imageFormat = EImageFormat.JPG;
            if (image.Path.ToLower().EndsWith(".png"))
            {
                imageFormat = EImageFormat.PNG;
            }

            return imageFormat;
        }
        
        private async Task DisplayGeneralError()
        {
            await _pageDialogService.DisplayAlertAsync(AppResources.GeneralErrorTitle, AppResources.GeneralErrorBody, AppResources.OK);
        }
    }
}
