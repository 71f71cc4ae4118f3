/*
 * States of a rewarded video ad; Undefined, value zero, is the default.
 */
namespace GALNOREL.Enums
{
    public enum ERewardedVideoStatus
    {
        Undefined,
        Loaded,
        Rewarded
    }
}
