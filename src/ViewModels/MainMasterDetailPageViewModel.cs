/*
 * Backs the app's side menu. The constructor fills MenuItems, and assigning SelectedMenuItem runs
 * the chosen item's action and then clears the selection. Rate passes the app id to the app rater.
 * About, Settings and Dev publish a NavigateToPageEvent carrying a page name for a subscriber
 * elsewhere to act on. Each action then sets IsPresented to false, which closes the menu pane.
 */
using System.Collections.ObjectModel;
using Prism.Events;
using Prism.Mvvm;
using GALNOREL.Enums;
using GALNOREL.Events;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using GALNOREL.Resources;
using Xamarin.Forms;

namespace GALNOREL.ViewModels
{
    public class MainMasterDetailPageViewModel : BindableBase
    {
        private readonly IEventAggregator _eventAggregator;
        private readonly IAppRater _appRater;
        private readonly IAppInfo _appInfo;

        public MainMasterDetailPageViewModel(IEventAggregator eventAggregator, IAppRater appRater, IAppInfo appInfo)
        {
            _eventAggregator = eventAggregator;
            _appRater = appRater;
            _appInfo = appInfo;

            LoadItems();
        }

        private bool _isPresented;
        public bool IsPresented
        {
            get { return _isPresented; }
            set { SetProperty(ref _isPresented, value); }
        }

        private ObservableCollection<MenuItemViewModel> _menuItems;
        public ObservableCollection<MenuItemViewModel> MenuItems
        {
            get { return _menuItems; }
            set { SetProperty(ref _menuItems, value); }
        }

        private MenuItemViewModel _selectedMenuItem;
        public MenuItemViewModel SelectedMenuItem
        {
            get { return _selectedMenuItem; }
            set
            {
                // SetProperty returns true only when the value changes, so the action runs once
                // per distinct selection, and a null assignment runs nothing.
                var updated = SetProperty(ref _selectedMenuItem, value);
                if (updated && _selectedMenuItem != null)
                {
                    // A MenuAction matching none of these cases runs no action, but the selection
                    // is still cleared below.
                    switch (_selectedMenuItem.MenuAction)
                    {
                        case EMenuAction.Rate:
                            ShowRate();
                            break;
                        case EMenuAction.About:
                            ShowAbout();
                            break;
                        case EMenuAction.Settings:
                            ShowSettings();
                            break;
                        case EMenuAction.Dev:
                            ShowDev();
                            break;
                    }
                    // The field is reset without raising a notification. Picking the same item
                    // again therefore still counts as a change and repeats its action.
                    _selectedMenuItem = null;
                }
            }
        }

        private void LoadItems()
        {
            // The order of the Add calls is the menu order. Android gets Settings, Rate and About,
            // and other platforms get only Rate and About.
            MenuItems = new ObservableCollection<MenuItemViewModel>();

            // show the settings item only on Android
            if (Device.RuntimePlatform == Device.Android)
            {
                MenuItems.Add(new MenuItemViewModel
                {
                    Title = AppResources.Settings,
                    MenuAction = EMenuAction.Settings,
                    IconSource = ConfigurationManager.AppSettings.SettingsIcon
                });
            }

            MenuItems.Add(new MenuItemViewModel
            {
                Title = AppResources.RateThisApp,
                MenuAction = EMenuAction.Rate,
                IconSource = ConfigurationManager.AppSettings.RateIcon
            });

            MenuItems.Add(new MenuItemViewModel
            {
                Title = AppResources.About,
                MenuAction = EMenuAction.About,
                IconSource = ConfigurationManager.AppSettings.AboutIcon
            });
        }

        private void ShowRate()
        {
            // The rater receives only the id supplied by IAppInfo, so that id decides which app is
            // rated.
            _appRater.RateApp(_appInfo.AppId);

            IsPresented = false;
        }

        private void ShowAbout()
        {
            // The subscriber receives nothing but PageName, so this string alone identifies the
            // destination page.
            _eventAggregator.GetEvent<NavigateToPageEvent>().Publish(new NavigateToPageEventArgs
            {
                PageName = "AboutPage"
            });

            // The pane is closed after publishing, so the menu hides as the navigation request
            // goes out.
            IsPresented = false;
        }

        private void ShowSettings()
        {
            _eventAggregator.GetEvent<NavigateToPageEvent>().Publish(new NavigateToPageEventArgs
            {
                PageName = "SettingsPage"
            });

            IsPresented = false;
        }

        private void ShowDev()
        {
            _eventAggregator.GetEvent<NavigateToPageEvent>().Publish(new NavigateToPageEventArgs
            {
                PageName = "DevPage"
            });

            IsPresented = false;
        }
    }
}
