/*
 * Actions that can be requested on a video: add, play, share, delete.
 */
namespace GALNOREL.Enums
{
    public enum EVideoAction
    {
        Add,
        Play,
        Share,
        Delete
    }
}
