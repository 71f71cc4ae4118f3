// Stand-in for Plugin.DeviceInfo (Xam.Plugin.DeviceInfo): the phone's id, here this machine's.
using System;
using System.IO;

namespace Plugin.DeviceInfo
{
    public class CrossDeviceInfo
    {
        public static CrossDeviceInfo Current { get; } = new CrossDeviceInfo();

        /// <summary>
        /// A stable id of this machine: /etc/machine-id, else the machine name.
        /// </summary>
        public string Id
        {
            get
            {
                try
                {
                    var id = File.ReadAllText("/etc/machine-id").Trim();
                    if (id.Length > 0)
                    {
                        return id;
                    }
                }
                catch (IOException) { }
                catch (UnauthorizedAccessException) { }

                return Environment.MachineName;
            }
        }
    }
}
