using Xamarin.Forms.Xaml;

namespace GALNOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoadingPopupPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public LoadingPopupPage()
        {
            // Loads the XAML, which also autowires the view model that callers take from BindingContext.
            InitializeComponent();
        }
    }
}
