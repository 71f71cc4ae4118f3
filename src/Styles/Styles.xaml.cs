using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNOREL.Styles
{
    /// <summary>
    /// The app's resources, merged into App.xaml's dictionary.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Styles : ResourceDictionary
    {
        public Styles()
        {
            InitializeComponent();
        }
    }
}
