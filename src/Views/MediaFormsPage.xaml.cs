/*
 * Hosts a compiled XAML page and stops its ROXVideoView playback whenever the page disappears.
 */
using Rox;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MediaFormsPage : ContentPage
    {
        public MediaFormsPage()
        {
            // Builds the XAML-defined controls, which sets ROXVideoView before OnDisappearing can
            // call Stop on it.
            InitializeComponent();
        }

        protected override void OnDisappearing()
        {
            //Things to do when leaving this view
            this.ROXVideoView.Stop();
            base.OnDisappearing();
        } 
    }
}
