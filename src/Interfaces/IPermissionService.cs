/*
 * Requests gallery and camera permissions; each task yields whether access was granted.
 */
using System.Threading.Tasks;

namespace GALNOREL.Interfaces
{
    public interface IPermissionService
    {
        Task<bool> GrantGalleryPermissions();
        Task<bool> GrantCameraPermissions();
    }
}
