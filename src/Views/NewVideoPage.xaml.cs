/*
 * Forwards this page's appearing and disappearing events to its NewVideoPageViewModel binding
 * context, calling the view model before the base handler each time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NewVideoPage : ContentPage
    {
        #region constructors
        public NewVideoPage()
        {
            InitializeComponent();
          }
        #endregion

        #region protected methods
        /// <summary>
        /// BindingContext must be a NewVideoPageViewModel by now; otherwise the as-cast gives null
        /// and the call throws.
        /// </summary>
        protected override void OnAppearing()
        {
            (BindingContext as ViewModels.NewVideoPageViewModel).OnAppearing();
            base.OnAppearing();
        }

        protected override void OnDisappearing()
        {
            (BindingContext as ViewModels.NewVideoPageViewModel).OnDisappearing();
            base.OnDisappearing();
        }
        #endregion
    }
}
