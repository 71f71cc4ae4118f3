using Prism.Mvvm;

namespace GALNOREL.ModelViewModels
{
    /// <summary>
    /// The user's settings, saved by SettingsService with XmlSerializer on every change.
    /// </summary>
    public class SettingsViewModel : BindableBase
    {
        private bool _useDefaultVideoPlayer;
        /// <summary>
        /// Android only: play videos in the phone's default player instead of VLC.
        /// </summary>
        public bool UseDefaultVideoPlayer
        {
            get { return _useDefaultVideoPlayer; }
            set { SetProperty(ref _useDefaultVideoPlayer, value); }
        }
    }
}
