using System.Collections.Generic;

namespace GALNOREL.Models
{
    /// <summary>
    /// One option of a new video, as the web service's GetOptions answers it: its buttons are the
    /// sub-options.
    /// </summary>
    public class Option
    {
        /// <summary>
        /// The key under which the selected sub-option's Value is sent with the video request.
        /// </summary>
        public string Name { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public List<SubOption> SubOptions { get; set; }
    }
}
