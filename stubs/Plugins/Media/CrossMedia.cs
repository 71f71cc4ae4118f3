// Stand-in for Plugin.Media (Xam.Plugin.Media), the phone's camera and gallery.
// Both give the photo file named by the MEDIA_PHOTO environment variable, read at each call,
// and null (the user cancelled) when it is unset.
using System;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media
{
    public class CrossMedia
    {
        public static CrossMedia Current { get; } = new CrossMedia();

        public bool IsCameraAvailable
        {
            get { return true; }
        }

        public bool IsTakePhotoSupported
        {
            get { return true; }
        }

        public bool IsPickPhotoSupported
        {
            get { return true; }
        }

        public Task<bool> Initialize()
        {
            return Task.FromResult(true);
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return Task.FromResult(GetPhoto());
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return Task.FromResult(GetPhoto());
        }

        private static MediaFile GetPhoto()
        {
            var path = Environment.GetEnvironmentVariable("MEDIA_PHOTO");
            return string.IsNullOrEmpty(path) ? null : new MediaFile(path);
        }
    }
}
