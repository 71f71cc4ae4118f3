// Stand-in for Prism.Forms' Prism.Navigation.INavigationService (the library is not served here).
using System.Threading.Tasks;

namespace Prism.Navigation
{
    public interface INavigationService
    {
        /// <summary>
        /// Creates the page registered under the name, with its view model, and shows it.
        /// </summary>
        Task NavigateAsync(string name, NavigationParameters parameters = null);

        /// <summary>
        /// Takes the calling page off its NavigationPage; false when there is nothing to go back from.
        /// </summary>
        Task<bool> GoBackAsync(NavigationParameters parameters = null);
    }
}
