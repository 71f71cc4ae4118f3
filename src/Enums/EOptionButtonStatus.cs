/*
 * States an option button can be in; Undefined is the default value zero.
 */
namespace GALNOREL.Enums
{
    public enum EOptionButtonStatus
    {
        Undefined,
        CanBeSelected,
        PackageNeeded,
        MoreSharedVideosNeeded
    }
}
