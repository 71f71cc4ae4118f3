/*
 * Rates the app identified by the id string that is passed in.
 */
namespace GALNOREL.Interfaces
{
    public interface IAppRater
    {
        void RateApp(string id);
    }
}
