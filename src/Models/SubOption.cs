namespace GALNOREL.Models
{
    /// <summary>
    /// One selectable value of an option, as the web service's GetOptions answers it.
    /// </summary>
    public class SubOption
    {
        public string Title { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// The button's image, Base64 encoded.
        /// </summary>
        public string Image { get; set; }

        /// <summary>
        /// The sound played on a tap, Base64 encoded; null when there is none.
        /// </summary>
        public string Sound { get; set; }

        /// <summary>
        /// A tap shows the image in a popup (PreviewImage) or plays the sound (PreviewSound).
        /// </summary>
        public bool PreviewImage { get; set; }
        public bool PreviewSound { get; set; }

        /// <summary>
        /// Shared videos needed before it can be selected.
        /// </summary>
        public int NumSharedVideos { get; set; }

        /// <summary>
        /// Product id of the package that enables it; empty or null when no package is needed.
        /// </summary>
        public string PackageToEnabled { get; set; }

        /// <summary>
        /// The lowest priority among the unlocked sub-options is selected first.
        /// </summary>
        public int Priority { get; set; }
    }
}
