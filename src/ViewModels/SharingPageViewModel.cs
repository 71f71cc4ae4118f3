/*
 * Backs a sharing page: it receives a video through navigation, builds a localized share message
 * from that video's title, and shows an ad when constructed. Its two commands both navigate back.
 * OK returns the video to the previous page under the Share action's name, and Cancel returns with
 * no parameters.
 */
using System;
using System.Linq;
using Prism.Commands;
using Prism.Navigation;
using GALNOREL.Enums;
using GALNOREL.ModelViewModels;
using GALNOREL.Interfaces;
using GALNOREL.Resources;


namespace GALNOREL.ViewModels
{
    public class SharingPageViewModel : Prism.Mvvm.BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IAdsService _adsService;

        private VideoViewModel _videoToShare;

        public VideoViewModel VideoToShare
        {
            get => _videoToShare;
            set
            {
                // The body is rebuilt only when SetProperty reports a change, so assigning the
                // same video again leaves ShareVideoBody as it is.
                if (SetProperty(ref _videoToShare, value))
                {
                    ShareVideoBody = string.Format(AppResources.ShareVideoBody, _videoToShare.Title);
                }
            }
        }


        private string _shareVideoBody;

        public string ShareVideoBody
        {
            get => _shareVideoBody;
            set { SetProperty(ref _shareVideoBody , value);}
        }

        public SharingPageViewModel(INavigationService navigationService, IAdsService adsService)
        {
            _navigationService = navigationService;
            _adsService = adsService;
            InitializeCommands();
            _adsService.ShowAd();
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // The video is read from the first parameter only when more than one parameter
            // arrives; with exactly one parameter, VideoToShare stays unset and no share body is
            // built.
            if (parameters.Count() > 1)
            {
                VideoToShare = (VideoViewModel) parameters.First().Value;
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }


        public DelegateCommand OkCommand { get; protected set; }
        public DelegateCommand CancelCommand { get; protected set; }

        private void InitializeCommands()
        {
            OkCommand = new DelegateCommand(() => { ShareVideo(); });
            CancelCommand = new DelegateCommand(() => { Cancel(); });
        }

        private async void ShareVideo()
        {
            // The key is the Share enum member's name, and the previous page can read the chosen
            // video under that key.
            NavigationParameters navigationParameters = new NavigationParameters {{EVideoAction.Share.ToString(), VideoToShare}};         
            await _navigationService.GoBackAsync(navigationParameters);
        }

        private async void Cancel()
        {
            await _navigationService.GoBackAsync();
        }

    }
}
