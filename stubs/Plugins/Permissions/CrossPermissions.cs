// Stand-in for Plugin.Permissions, the phone's permission prompts.
// Every permission is granted, unless the PERMISSIONS environment variable, read at each call,
// is "denied"; the device then never asks again.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions
{
    public class CrossPermissions
    {
        public static CrossPermissions Current { get; } = new CrossPermissions();

        public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
        {
            return Task.FromResult(GetStatus());
        }

        public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
        {
            var status = GetStatus();
            return Task.FromResult(permissions.Distinct().ToDictionary(p => p, p => status));
        }

        /// <summary>
        /// Always false: the device will not show its prompt again.
        /// </summary>
        public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
        {
            return Task.FromResult(false);
        }

        private static PermissionStatus GetStatus()
        {
            return string.Equals(Environment.GetEnvironmentVariable("PERMISSIONS"), "denied", StringComparison.OrdinalIgnoreCase)
                ? PermissionStatus.Denied
                : PermissionStatus.Granted;
        }
    }
}
