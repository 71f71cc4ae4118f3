using Prism.Events;

namespace GALNOREL.Events
{
    /// <summary>
    /// Asks MainTabbedPageViewModel to navigate to a page by its registered name.
    /// </summary>
    public class NavigateToPageEvent : PubSubEvent<NavigateToPageEventArgs>
    {
    }
}
