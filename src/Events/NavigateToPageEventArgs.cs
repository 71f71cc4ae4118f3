using Prism.Navigation;

namespace GALNOREL.Events
{
    public class NavigateToPageEventArgs
    {
        /// <summary>
        /// The name the page is registered under in App.RegisterTypes.
        /// </summary>
        public string PageName { get; set; }

        /// <summary>
        /// The parameters the page's view model receives; may be null.
        /// </summary>
        public NavigationParameters NavigationParameters { get; set; }
    }
}
