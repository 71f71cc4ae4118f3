/*
 * Defines a popup page whose content is declared in its compiled XAML.
 */
using Plugin.Media.Abstractions;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Rg.Plugins.Popup.Animations;

namespace GALNOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImagePopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public ImagePopupPage()
        {
            // Builds the XAML-declared controls; skipping it leaves the popup empty.
            InitializeComponent();
        }
    }
}
