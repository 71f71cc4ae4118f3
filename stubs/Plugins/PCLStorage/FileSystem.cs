// Stand-in for PCLStorage's FileSystem, over System.IO.
using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;

namespace PCLStorage
{
    /// <summary>
    /// The app's file system.
    /// </summary>
    public class FileSystem
    {
        public static FileSystem Current { get; } = new FileSystem();

        /// <summary>
        /// The app's own folder: the one named by the LOCAL_STORAGE environment variable, else a
        /// folder named after the program under the user's local application data. Read on every
        /// call, and created if missing.
        /// </summary>
        public IFolder LocalStorage
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("LOCAL_STORAGE");
                if (string.IsNullOrEmpty(path))
                {
                    var program = Assembly.GetEntryAssembly()?.GetName().Name ?? Process.GetCurrentProcess().ProcessName;
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), program);
                }
                Directory.CreateDirectory(path);
                return new LocalFolder(Path.GetFullPath(path));
            }
        }
    }
}
