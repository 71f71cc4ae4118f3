/*
 * Asks the device for gallery or camera access and returns whether it ends up granted. Both public
 * methods pass a platform-specific permission to one private routine, which checks the current
 * status before prompting. If access is still denied, it may show an alert through the injected
 * dialog service.
 */
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using Prism.Services;
using GALNOREL.Interfaces;
using GALNOREL.Resources;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace GALNOREL.Services
{
    public class PermissionService : IPermissionService
    {
        private readonly IPageDialogService _pageDialogService;

        public PermissionService(IPageDialogService pageDialogService)
        {
            _pageDialogService = pageDialogService;
        }

        public async Task<bool> GrantGalleryPermissions()
        {
            // On a platform other than iOS or Android, the enum's default value is passed on
            // unchanged.
            Permission permission = default(Permission);

            if (Device.RuntimePlatform == Device.iOS)
            {
                permission = Permission.Photos;
            }
            else if (Device.RuntimePlatform == Device.Android)
            {
                permission = Permission.Storage;
            }

            return await GrantPermission(permission);
        }

        public async Task<bool> GrantCameraPermissions()
        {
            return await GrantPermission(Permission.Camera);
        }

        private async Task<bool> GrantPermission(Permission permission)
        {
            var isGranted = false;

            var status = await CrossPermissions.Current.CheckPermissionStatusAsync(permission);

            if (status != PermissionStatus.Granted)
            {
                // The request returns a map of results, so the status for the permission just
                // asked for is read back from it.
                status = (await CrossPermissions.Current.RequestPermissionsAsync(permission))[permission];
            }

            if (status == PermissionStatus.Granted)
            {
                isGranted = true;
            }
            else
            {
                var needsToSeeSettings = false;

                if (Device.RuntimePlatform == Device.Android)
                {
                    // On Android, the denied alert appears only when the rationale check returns
                    // false; otherwise the method returns false silently.
                    if (!await CrossPermissions.Current.ShouldShowRequestPermissionRationaleAsync(permission))
                    {
                        needsToSeeSettings = true;
                    }
                }
                else
                {
                    // On iOS and any other platform, every denial shows the alert.
                    needsToSeeSettings = true;
                }

                if (needsToSeeSettings)
                {
                    await _pageDialogService.DisplayAlertAsync(AppResources.PermissionsDeniedTitle, AppResources.PermissionsDeniedBody, AppResources.OK);
                }
            }

            return isGranted;
        }
    }
}
