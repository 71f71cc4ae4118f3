// Stand-in for Prism.Forms' Prism.Navigation.INavigationAware (the library is not served here).
namespace Prism.Navigation
{
    /// <summary>
    /// Implemented by view models (the page's BindingContext) that want to hear about navigation.
    /// </summary>
    public interface INavigationAware
    {
        void OnNavigatedFrom(NavigationParameters parameters);

        void OnNavigatedTo(NavigationParameters parameters);

        void OnNavigatingTo(NavigationParameters parameters);
    }
}
