/*
 * Receives a video source string through Prism navigation parameters and exposes it as a bindable
 * property for the page.
 */
using Prism.Mvvm;
using Prism.Navigation;
using System.Linq;

namespace GALNOREL.ViewModels
{
    public class MediaFormsPageViewModel : BindableBase, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private string _videoViewSource;

        public string VideoViewSource
        {
            get { return _videoViewSource; }
            set { SetProperty(ref _videoViewSource, value); }
        }

        public MediaFormsPageViewModel(INavigationService navigationService)
        {
            _navigationService = navigationService;
        }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            // The source is set only when more than one parameter arrives, and it takes the first
            // parameter's value cast to string. With a single parameter nothing changes, and a
            // first value that is not a string makes the cast throw.
            if (parameters.Count() > 1)
            {
                VideoViewSource = (string)parameters.First().Value;
            }
        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {

        }
    }
}
