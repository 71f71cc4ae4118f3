using Prism.Events;

namespace GALNOREL.Events
{
    /// <summary>
    /// Published by the package-needed popup's Go to store.
    /// </summary>
    public class NavigateToStoreEvent : PubSubEvent
    {
    }
}
