/*
 * A popup page whose constructor only loads the layout defined in its XAML markup.
 */
using Rg.Plugins.Popup.Pages;

namespace GALNOREL.Views
{
    public partial class SelectImageSourcePopupPage : PopupPage
    {
        public SelectImageSourcePopupPage()
        {
            InitializeComponent();
        }
    }
}
