/*
 * Holds the pages of a two-tab screen, a main page and a store page, tracks which tab is selected,
 * and passes navigation requests on to Prism's navigation service. Requests arrive either from
 * NewVideoCommand or from a NavigateToPageEvent published through the event aggregator, and both
 * go through OnNavigateToPage. IsMainPageSelected is derived from the selected tab rather than set
 * on its own.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Navigation;
using GALNOREL.Events;
using GALNOREL.Views;
using Xamarin.Forms;

namespace GALNOREL.ViewModels
{
    public class MainTabbedPageViewModel : BindableTabbedPageViewModel, INavigationAware
    {
        private readonly INavigationService _navigationService;
        private readonly IEventAggregator _eventAggregator;

        private bool _isMainPageSelected;
        private Page _selectedTabPage;
        private Page _mainPage;

        public bool IsMainPageSelected
        {
            get { return _isMainPageSelected; }
            set
            {
                SetProperty(ref _isMainPageSelected, value);
            }
        }

        public Page SelectedTabPage
        {
            get { return _selectedTabPage; }
            set
            {
                // IsMainPageSelected is recomputed only when the selection actually changes, by
                // reference comparison with the stored main page instance.
                if (SetProperty(ref _selectedTabPage, value))
                {
                    IsMainPageSelected = _selectedTabPage == _mainPage;
                }
            }
        }

        public MainTabbedPageViewModel(INavigationService navigationService, IEventAggregator eventAggregator) : base()
        {
            _navigationService = navigationService;
            _eventAggregator = eventAggregator;

            // _mainPage must be assigned before SelectedTabPage is set, because the setter
            // compares against it.
            _mainPage = new MainPage();
            Tabs.Add(_mainPage);

            Tabs.Add(new StorePage());
            // Selecting the main page here makes IsMainPageSelected true from construction.
            SelectedTabPage = _mainPage;

            InitializeCommands();

            _eventAggregator.GetEvent<NavigateToPageEvent>().Subscribe(OnNavigateToPage);
        }

        public DelegateCommand NewVideoCommand { get; protected set; }

        public void OnNavigatedFrom(NavigationParameters parameters)
        {

        }

        public void OnNavigatingTo(NavigationParameters parameters)
        {
           
        }

        public void OnNavigatedTo(NavigationParameters parameters)
        {
            
        }

        private void InitializeCommands()
        {
            NewVideoCommand = new DelegateCommand(() =>
            {
                OnNavigateToPage(new NavigateToPageEventArgs { PageName = "NewVideoPage" });
            });
        }

        /// <summary>
        /// Runs as async void, so neither the command nor the event subscription waits for the
        /// navigation to finish.
        /// </summary>
        private async void OnNavigateToPage(NavigateToPageEventArgs navigateToPageEventArgs)
        {
            await _navigationService.NavigateAsync(navigateToPageEventArgs.PageName, navigateToPageEventArgs.NavigationParameters);
        }
    }
}
