/*
 * A content page built only from its compiled XAML, which the constructor loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SharingPage : ContentPage
    {
        public SharingPage()
        {
            InitializeComponent();
        }
    }
}
