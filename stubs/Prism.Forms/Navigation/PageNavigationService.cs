// Stand-in for Prism.Forms' Prism.Navigation.PageNavigationService (the library is not served here).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace Prism.Navigation
{
    /// <summary>
    /// Navigates for one page (a view model's own service), or for the application when the page is
    /// null: then NavigateAsync sets Application.Current.MainPage. The page's NavigationPage is looked
    /// up at each call, since the service is made before the page has a parent.
    /// </summary>
    public class PageNavigationService : INavigationService
    {
        /// <summary>
        /// The entry that the service adds after the caller's parameters; its value is "New" or "Back".
        /// </summary>
        public const string NavigationModeKey = "__NavigationMode";

        private readonly Func<string, Page> _createPage;
        private readonly Page _page;

        public PageNavigationService(Func<string, Page> createPage, Page page)
        {
            _createPage = createPage;
            _page = page;
        }

        public async Task NavigateAsync(string name, NavigationParameters parameters = null)
        {
            Page page = _createPage(name);
            NavigationParameters received = WithMode(parameters, "New");

            Page left;
            if (_page == null)
            {
                left = Application.Current.MainPage;
                Notify(page, aware => aware.OnNavigatingTo(received));
                Application.Current.MainPage = page;
            }
            else
            {
                NavigationPage navigationPage = FindNavigationPage();
                left = navigationPage.CurrentPage;
                Notify(page, aware => aware.OnNavigatingTo(received));
                await navigationPage.PushAsync(page);
            }

            Notify(left, aware => aware.OnNavigatedFrom(received));
            Notify(page, aware => aware.OnNavigatedTo(received));
        }

        public async Task<bool> GoBackAsync(NavigationParameters parameters = null)
        {
            if (_page == null)
                return false;

            NavigationPage navigationPage = FindNavigationPage();

            // The calling page, or the page holding it (a tab), as it sits on the navigation stack.
            Page left = _page;
            while (left != navigationPage && left.Parent != navigationPage)
                left = (Page)left.Parent;
            if (left == navigationPage || navigationPage.Navigation.NavigationStack.Count < 2)
                return false;

            NavigationParameters received = WithMode(parameters, "Back");
            if (navigationPage.CurrentPage == left)
            {
                await navigationPage.PopAsync();
                Notify(left, aware => aware.OnNavigatedFrom(received));
                Notify(navigationPage.CurrentPage, aware => aware.OnNavigatedTo(received));
            }
            else
            {
                // A page above it was pushed meanwhile: it stays shown.
                navigationPage.Navigation.RemovePage(left);
                Notify(left, aware => aware.OnNavigatedFrom(received));
            }
            return true;
        }

        private NavigationPage FindNavigationPage()
        {
            Element element = _page;
            while (element != null && !(element is NavigationPage))
                element = element.Parent;
            return (NavigationPage)element ?? throw new InvalidOperationException(_page.GetType().Name + " is not inside a NavigationPage.");
        }

        private static NavigationParameters WithMode(NavigationParameters parameters, string mode)
        {
            var received = new NavigationParameters();
            if (parameters != null)
            {
                foreach (KeyValuePair<string, object> entry in parameters)
                    received.Add(entry.Key, entry.Value);
            }
            received.Add(NavigationModeKey, mode);
            return received;
        }

        /// <summary>
        /// Calls the view model of the page and, for a TabbedPage, that of its selected tab.
        /// </summary>
        private static void Notify(Page page, Action<INavigationAware> action)
        {
            if (page == null)
                return;

            var pages = new List<Page> { page };
            if (page is TabbedPage tabbedPage && tabbedPage.CurrentPage != null)
                pages.Add(tabbedPage.CurrentPage);

            foreach (INavigationAware aware in pages.Select(p => p.BindingContext).OfType<INavigationAware>().Distinct())
                action(aware);
        }
    }
}
