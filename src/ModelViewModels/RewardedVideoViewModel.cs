using Prism.Mvvm;
using GALNOREL.Enums;

namespace GALNOREL.ModelViewModels
{
    /// <summary>
    /// The state of the rewarded ad, set by AdsService; the reward button shows while Loaded.
    /// </summary>
    public class RewardedVideoViewModel : BindableBase
    {
        private ERewardedVideoStatus _rewardedVideoStatus;
        public ERewardedVideoStatus RewardedVideoStatus
        {
            get { return _rewardedVideoStatus; }
            set { SetProperty(ref _rewardedVideoStatus, value); }
        }
    }
}
