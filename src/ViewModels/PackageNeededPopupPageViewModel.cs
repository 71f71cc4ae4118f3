/*
 * Backs a popup that shows a title and body about a needed package, with two commands: OK only
 * closes every popup, while going to the store first publishes NavigateToStoreEvent through the
 * injected event aggregator and then closes.
 */
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Rg.Plugins.Popup.Services;
using GALNOREL.Events;

namespace GALNOREL.ViewModels
{
    public class PackageNeededPopupPageViewModel : BindableBase
    {
        #region -- Public Properties --
        /// <summary>
        /// Injected through the constructor and used only to publish the store-navigation event.
        /// </summary>
        private readonly IEventAggregator _eventAggregator;
        
        private string _packageNeededTitle;
        public string PackageNeededTitle
        {
            get { return _packageNeededTitle; }
            set { SetProperty(ref _packageNeededTitle, value); }
        }

        private string _packageNeededBody;
        public string PackageNeededBody
        {
            get { return _packageNeededBody; }
            set { SetProperty(ref _packageNeededBody, value); }
        }
        #endregion
        
        #region -- Constructors --
        public PackageNeededPopupPageViewModel(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
            InitializeCommands();
        }
        #endregion
        
        public DelegateCommand OkCommand { get; protected set; }
        public DelegateCommand GoToStoreCommand { get; protected set; }
        private void InitializeCommands()
        {
            OkCommand = new DelegateCommand(() => 
            {
                Close();
            });

            GoToStoreCommand = new DelegateCommand(() =>
            {
                GoToStore();
            });
        }
        
        private async void Close()
        {
            await PopupNavigation.PopAllAsync(true);
        }
        
        private void GoToStore()
        {
            // Published before closing and with no payload; Close is async void and not awaited,
            // so this method returns before the popups are gone.
            _eventAggregator.GetEvent<NavigateToStoreEvent>().Publish();
            Close();
        }
    }
}
