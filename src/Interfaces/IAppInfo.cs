/*
 * Reports the app's name and id, both as read-only strings.
 */
namespace GALNOREL.Interfaces
{
    public interface IAppInfo
    {
        string AppName { get; }

        string AppId { get; }
        
    }
}
