/*
 * Hands the settings page the settings service's SettingsViewModel, read once in the constructor,
 * so a later replacement on the service would not reach this page.
 */
using Prism.Events;
using Prism.Navigation;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;

namespace GALNOREL.ViewModels
{
    public class SettingsPageViewModel : Prism.Mvvm.BindableBase
    {
        private readonly ISettingsService _settingsService;
        public SettingsViewModel SettingsViewModel { get; }
        public SettingsPageViewModel(ISettingsService settingsService)
        {
            _settingsService = settingsService;
            SettingsViewModel = _settingsService.SettingsViewModel;
        }
    }
}
