/*
 * Xamarin.Forms page whose code-behind only loads its XAML-declared layout.
 */
using Prism.Mvvm;
using GALNOREL.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNOREL.Views
{
    public partial class MainPage : ContentPage
    {
        public MainPage()
        {
            // Builds the controls from the XAML markup; without it the page stays empty.
            this.InitializeComponent();
        }
    }
}
