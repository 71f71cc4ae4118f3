// Stands in for the phone-side services of GALNOREL's Android and iOS projects: those that the app
// gets through DependencyService, and IAppRater and IAppInfo through the platform initializer.
using System.Globalization;
using GALNOREL.Enums;
using GALNOREL.Events;
using GALNOREL.Interfaces;
using Prism.Events;
using Prism.Unity;
using SkiaSharp;
using Unity;
using Xamarin.Forms;

namespace GALNOREL.Host
{
    /// <summary>
    /// Registers the phone's IAppRater and IAppInfo in the app's container.
    /// </summary>
    public class PlatformInitializer : IPlatformInitializer
    {
        private readonly Phone _phone;

        public PlatformInitializer(Phone phone)
        {
            _phone = phone;
        }

        public void RegisterTypes(IUnityContainer container)
        {
            container.RegisterInstance<IAppRater>(new AppRater(_phone));
            container.RegisterInstance<IAppInfo>(new AppInfo());
        }
    }

    public class AppInfo : IAppInfo
    {
        public string AppName => "GALNOREL";

        public string AppId => "com.example.galnorel";
    }

    /// <summary>
    /// Opens the app's page in the platform's store.
    /// </summary>
    public class AppRater : IAppRater
    {
        private readonly Phone _phone;

        public AppRater(Phone phone)
        {
            _phone = phone;
        }

        public void RateApp(string id)
        {
            _phone.Output("opens " + (Device.RuntimePlatform == Device.iOS ? "https://apps.apple.com/app/" : "https://play.google.com/store/apps/details?id=") + id);
        }
    }

    /// <summary>
    /// This machine's culture ("en" when it has none).
    /// </summary>
    public class Localize : ILocalize
    {
        public CultureInfo GetCurrentCultureInfo()
        {
            return CultureInfo.CurrentUICulture.Name == "" ? new CultureInfo("en") : CultureInfo.CurrentUICulture;
        }

        public void SetLocale(CultureInfo ci)
        {
            Thread.CurrentThread.CurrentCulture = ci;
            Thread.CurrentThread.CurrentUICulture = ci;
        }
    }

    public class ExternalAudioService : IExternalAudioService
    {
        private readonly Phone _phone;

        public ExternalAudioService(Phone phone)
        {
            _phone = phone;
        }

        public void PlayAudio(string audBuffer)
        {
            _phone.Output("plays audio of " + Convert.FromBase64String(audBuffer).Length + " bytes");
        }
    }

    /// <summary>
    /// The phone's video players and sharing; files go to a folder of the phone's own under the
    /// temporary folder.
    /// </summary>
    public class ExternalVideosService : IExternalVideosService
    {
        private static readonly string Folder = Path.Combine(Path.GetTempPath(), "GALNOREL.Host");
        private readonly Phone _phone;

        public ExternalVideosService(Phone phone)
        {
            _phone = phone;
        }

        public bool IsVLCInstalled() => false;

        public string SaveExternalVideo(byte[] videoBuffer) => Write("Movies", videoBuffer);

        public void PlayExternalVideo(string filePath, bool useDefaultVideoPlayer = false)
        {
            _phone.Output("plays " + filePath + " in the " + (useDefaultVideoPlayer ? "default player" : "VLC player"));
        }

        public void ShareVideo(byte[] videoBuffer)
        {
            _phone.Output("shares " + Write("Shared", videoBuffer));
        }

        private static string Write(string folder, byte[] bytes)
        {
            Directory.CreateDirectory(Path.Combine(Folder, folder));
            string path = Path.Combine(Folder, folder, DateTime.Now.ToString("yyyyMMddHHmmssfff") + ".mp4");
            File.WriteAllBytes(path, bytes);
            return path;
        }
    }

    public class ImageResizer : IImageResizer
    {
        public Task<byte[]> ResizeImageAsync(byte[] originalImage, int newHeight, int newWidth, EImageFormat imageFormat)
        {
            using (SKBitmap original = SKBitmap.Decode(originalImage))
            using (SKBitmap resized = original.Resize(new SKImageInfo(newWidth, newHeight), SKFilterQuality.High))
            using (SKImage image = SKImage.FromBitmap(resized))
            using (SKData data = image.Encode(imageFormat == EImageFormat.PNG ? SKEncodedImageFormat.Png : SKEncodedImageFormat.Jpeg, 90))
            {
                return Task.FromResult(data.ToArray());
            }
        }
    }

    /// <summary>
    /// An interstitial ad stand-in: shows at once and closes right after.
    /// </summary>
    public class AdmobInterstitial : IAdmobInterstitial
    {
        private readonly Phone _phone;
        private string _adUnit;

        public AdmobInterstitial(Phone phone)
        {
            _phone = phone;
        }

        public void Init(string adUnit)
        {
            _adUnit = adUnit;
        }

        public void Show()
        {
            _phone.ShowAd("shows the interstitial ad " + _adUnit);
        }
    }

    /// <summary>
    /// A rewarded video ad stand-in: Loaded after Init; Show rewards at once, then the next one
    /// is Loaded.
    /// </summary>
    public class AdmobRewarded : IAdmobRewarded
    {
        private readonly Phone _phone;
        private IEventAggregator _eventAggregator;
        private string _adUnit;

        public AdmobRewarded(Phone phone)
        {
            _phone = phone;
        }

        public void Init(IEventAggregator eventAggregator, string adUnit)
        {
            _eventAggregator = eventAggregator;
            _adUnit = adUnit;
            Report(ERewardedVideoStatus.Loaded);
        }

        public void Show()
        {
            _phone.ShowAd("shows the rewarded video ad " + _adUnit);
            Report(ERewardedVideoStatus.Rewarded);
            Report(ERewardedVideoStatus.Loaded);
        }

        private void Report(ERewardedVideoStatus status)
        {
            _eventAggregator.GetEvent<RewardedVideoStatusEvent>().Publish(status);
        }
    }
}
