// Stand-in for Rg.Plugins.Popup's PopupPage: a page shown above the current page.
// It draws nothing by itself; the host shows the top page of PopupNavigation.PopupStack.
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;

namespace Rg.Plugins.Popup.Pages
{
    /// <summary>
    /// A ContentPage opened through <see cref="Services.PopupNavigation"/>.
    /// </summary>
    public class PopupPage : ContentPage
    {
        /// <summary>
        /// The animation that the XAML sets; the stand-in keeps it and plays nothing.
        /// </summary>
        public ScaleAnimation Animation { get; set; }
    }
}
