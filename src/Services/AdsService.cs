using Prism.Events;
using GALNOREL.Enums;
using GALNOREL.Events;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using Xamarin.Forms;

namespace GALNOREL.Services
{
    /// <summary>
    /// Shows the phone's interstitial and rewarded ads. The rewarded ad reports its status through
    /// RewardedVideoStatusEvent; a reward leaves RewardedVideoToken true until a page takes it.
    /// </summary>
    public class AdsService : IAdsService
    {
        private readonly IProductsService _productsService;
        private readonly IAdmobInterstitial _admobInterstitial;
        private readonly IAdmobRewarded _admobRewarded;

        public RewardedVideoViewModel RewardedVideoViewModel { get; set; }
        public bool RewardedVideoToken { get; set; }

        public AdsService(IEventAggregator eventAggregator, IProductsService productsService)
        {
            _productsService = productsService;

            RewardedVideoViewModel = new RewardedVideoViewModel();

            // Subscribed before Init, since the rewarded ad may report Loaded from within Init.
            eventAggregator.GetEvent<RewardedVideoStatusEvent>().Subscribe(OnRewardedVideoStatus);

            _admobInterstitial = DependencyService.Get<IAdmobInterstitial>();
            _admobRewarded = DependencyService.Get<IAdmobRewarded>();

            if (Device.RuntimePlatform == Device.Android)
            {
                _admobInterstitial.Init(ConfigurationManager.AppSettings.AdUnitAndroid);
                _admobRewarded.Init(eventAggregator, ConfigurationManager.AppSettings.AdUnitRewardedAndroid);
            }
            else if (Device.RuntimePlatform == Device.iOS)
            {
                _admobInterstitial.Init(ConfigurationManager.AppSettings.AdUnitIOS);
                _admobRewarded.Init(eventAggregator, ConfigurationManager.AppSettings.AdUnitRewardedIOS);
            }
        }

        /// <summary>
        /// Shows the interstitial ad, unless the user bought the removal of ads.
        /// </summary>
        public void ShowAd()
        {
            if (!_productsService.IsAdsRemoved)
            {
                _admobInterstitial.Show();
            }
        }

        public void ShowRewarded()
        {
            _admobRewarded.Show();
        }

        private void OnRewardedVideoStatus(ERewardedVideoStatus status)
        {
            RewardedVideoViewModel.RewardedVideoStatus = status;

            if (status == ERewardedVideoStatus.Rewarded)
            {
                RewardedVideoToken = true;
            }
        }
    }
}
