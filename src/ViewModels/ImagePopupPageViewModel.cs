/*
 * Backs a popup that shows one image; tapping the image runs a command that closes the popup.
 */
using Prism.Commands;
using Prism.Mvvm;

using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace GALNOREL.ViewModels
{
    public class ImagePopupPageViewModel : BindableBase
    {
        #region -- Public Properties --
        /// <summary>
        /// Holds an ImageSource, not a path string, despite its name.
        /// </summary>
        private ImageSource _imagePath;
        public ImageSource ImagePath
        {
            get { return _imagePath; }
            set { SetProperty(ref _imagePath, value); }
        }
        #endregion

        #region -- Constructors --
        public ImagePopupPageViewModel()
        {
            InitializeCommands();
        }
        #endregion

        #region -- Public Commands --
        public DelegateCommand TapImageCommand { get; protected set; }
        #endregion

        #region -- Private Helpers --
        private void InitializeCommands()
        {
            TapImageCommand = new DelegateCommand(() =>
            {
                Close();
            });
        }

        private async void Close()
        {
            // PopAllAsync removes every open popup, not only this one, with animation; the method
            // is async void, so the command returns before the popups are gone.
            await PopupNavigation.PopAllAsync(true);
        }
        #endregion
    }
}
