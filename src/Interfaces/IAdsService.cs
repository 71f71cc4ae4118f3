/*
 * Ad facade with ShowAd and ShowRewarded that exposes rewarded-video state as a view model and a
 * boolean RewardedVideoToken.
 */
using GALNOREL.ModelViewModels;

namespace GALNOREL.Interfaces
{
    public interface IAdsService
    {
        RewardedVideoViewModel RewardedVideoViewModel { get; set; }
        bool RewardedVideoToken { get; set; }

        void ShowAd();
        void ShowRewarded();
    }
}
