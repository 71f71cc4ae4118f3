/*
 * Interstitial ad hook: Init takes the ad unit id, and Show displays the ad.
 */
namespace GALNOREL.Interfaces
{
    public interface IAdmobInterstitial
    {
        void Init(string adUnit);
        void Show();
    }
}
