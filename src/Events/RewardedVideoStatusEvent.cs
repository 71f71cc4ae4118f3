using Prism.Events;
using GALNOREL.Enums;

namespace GALNOREL.Events
{
    /// <summary>
    /// Published by the phone's IAdmobRewarded, through the aggregator given to its Init, when the
    /// rewarded ad is loaded or has rewarded the user.
    /// </summary>
    public class RewardedVideoStatusEvent : PubSubEvent<ERewardedVideoStatus>
    {
    }
}
