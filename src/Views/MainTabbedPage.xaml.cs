/*
 * Code-behind for a tabbed page whose contents are built from its compiled XAML.
 */
using Xamarin.Forms.Xaml;

namespace GALNOREL.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainTabbedPage : BindableTabbedPage
    {
        public MainTabbedPage()
        {
            InitializeComponent();
        }
    }
}
