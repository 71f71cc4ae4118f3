using Prism.Events;

namespace GALNOREL.Events
{
    /// <summary>
    /// Published once the select-image popup has a photo for the new video.
    /// </summary>
    public class ImagePathSelectedEvent : PubSubEvent
    {
    }
}
