/*
 * Rewarded ad hook whose Init receives a Prism event aggregator along with the ad unit id.
 */
using Prism.Events;

namespace GALNOREL.Interfaces
{
    public interface IAdmobRewarded
    {
        void Init(IEventAggregator eventAggregator, string adUnit);
        void Show();
    }
}
