// Stand-in for Prism.Unity.Forms' Prism.Unity.PrismApplication (the library is not served here).
using System;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Unity;
using Unity.Lifetime;
using Unity.Resolution;
using Xamarin.Forms;

namespace Prism.Unity
{
    /// <summary>
    /// The application over a Unity container: the constructor registers Prism's services, calls
    /// RegisterTypes(), the platform initializer's RegisterTypes, then OnInitialized().
    /// </summary>
    public abstract class PrismApplication : Application
    {
        protected PrismApplication(IPlatformInitializer initializer = null)
        {
            Container = new UnityContainer();
            NavigationService = CreateNavigationService(null);

            Container.RegisterInstance<IEventAggregator>(new EventAggregator());
            Container.RegisterType<IPageDialogService, PageDialogService>(new ContainerControlledLifetimeManager());
            Container.RegisterInstance<INavigationService>(NavigationService);

            // A view model gets a navigation service bound to its own page.
            ViewModelLocationProvider.SetDefaultViewModelFactory((view, viewModelType) =>
                view is Page page
                    ? Container.Resolve(viewModelType, new DependencyOverride<INavigationService>(CreateNavigationService(page)))
                    : Container.Resolve(viewModelType));

            RegisterTypes();
            initializer?.RegisterTypes(Container);
            OnInitialized();
        }

        public IUnityContainer Container { get; }

        /// <summary>
        /// The application's navigation service, bound to no page: NavigateAsync sets MainPage.
        /// </summary>
        public INavigationService NavigationService { get; }

        protected abstract void RegisterTypes();

        protected abstract void OnInitialized();

        private INavigationService CreateNavigationService(Page page)
        {
            return new PageNavigationService(CreatePage, page);
        }

        private Page CreatePage(string name)
        {
            if (!Container.IsRegistered<object>(name))
                throw new ArgumentException("No page is registered for navigation under the name " + name + ".", nameof(name));
            return (Page)Container.Resolve<object>(name);
        }
    }
}
