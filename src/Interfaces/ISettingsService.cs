/*
 * Holds the app settings view model, which callers can read and replace.
 */
using GALNOREL.ModelViewModels;

namespace GALNOREL.Interfaces
{
    public interface ISettingsService
    {
        SettingsViewModel SettingsViewModel { get; set; }
    }
}
