// Stand-in for Plugin.Media's abstractions: the photo file and the options of the camera and
// the gallery (kept, not used: the stand-in returns the file as it is).
using System.IO;

namespace Plugin.Media.Abstractions
{
    /// <summary>
    /// A photo that the camera took or the gallery gave.
    /// </summary>
    public class MediaFile : System.IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        /// <summary>
        /// A new stream of the file for each call.
        /// </summary>
        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        /// <summary>
        /// The stand-in holds nothing open (each stream is the caller's to close).
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class StoreCameraMediaOptions
    {
        public bool AllowCropping { get; set; }
        public bool SaveMetaData { get; set; }
    }

    public class PickMediaOptions
    {
        public bool SaveMetaData { get; set; }
    }
}
