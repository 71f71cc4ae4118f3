/*
 * Sets up the app with Prism and Unity. RegisterTypes registers the navigable pages and makes each
 * service a single shared instance. OnInitialized then loads the XAML resources, applies the
 * device culture on iOS and Android, and opens the master-detail page. Prism calls RegisterTypes
 * before OnInitialized, so every page name and service is registered before the first navigation.
 */
using GALNOREL.Services;
using GALNOREL.Interfaces;
using GALNOREL.Resources;
using GALNOREL.Views;
using System.Globalization;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Navigation;
using Prism.Unity;
using Unity;

namespace GALNOREL
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class App : PrismApplication
    {
        /// <summary>
        /// Passes the platform initializer to Prism so the platform project can add its own
        /// registrations to the container.
        /// </summary>
        public App(IPlatformInitializer initializer = null) : base(initializer) { }

        public App() : base(null)
        {
            InitializeComponent();
        }

        protected override void OnInitialized()
        {
            InitializeComponent();

            SetCulture();

            // The name is resolved against the navigation registrations. RegisterTypeForNavigation
            // without an explicit name uses the class name, so this string must match
            // MainMasterDetailPage exactly.
            NavigationService.NavigateAsync("MainMasterDetailPage");
        }

        private void SetCulture()
        {
            // Other platforms skip this block and keep the default culture and resource culture.
            if (Device.RuntimePlatform == Device.iOS || Device.RuntimePlatform == Device.Android)
            {
                // ILocalize comes from the Xamarin DependencyService, not the Unity container, so
                // each platform project must register its own implementation there.
                CultureInfo ci = DependencyService.Get<Interfaces.ILocalize>().GetCurrentCultureInfo();

                // The culture is saved as its name string, for example "fr-FR" from
                // CultureInfo.ToString.
                ConfigurationManager.AppSettings.CurrentCulture = ci.ToString();

                // Generated resource lookups use this culture, so localized strings follow the
                // device language.
                AppResources.Culture = ci;
                DependencyService.Get<Interfaces.ILocalize>().SetLocale(ci); // set the Thread for locale-aware methods
            }
        }

        protected override void RegisterTypes()
        {
            Container.RegisterTypeForNavigation<NavigationPage>();
            Container.RegisterTypeForNavigation<BindableTabbedPage>();
            Container.RegisterTypeForNavigation<MainTabbedPage>();
            Container.RegisterTypeForNavigation<MainPage>();
            Container.RegisterTypeForNavigation<StorePage>();
            Container.RegisterTypeForNavigation<AboutPage>();
            Container.RegisterTypeForNavigation<NewVideoPage>();
            Container.RegisterTypeForNavigation<DevPage>();
            Container.RegisterTypeForNavigation<ImagePopupPage>();
            Container.RegisterTypeForNavigation<SelectImageSourcePopupPage>();
            Container.RegisterTypeForNavigation<LoadingPopupPage>();
            Container.RegisterTypeForNavigation<MainMasterDetailPage>();
            Container.RegisterTypeForNavigation<SharingPage>();
            Container.RegisterTypeForNavigation<MediaFormsPage>();
            Container.RegisterTypeForNavigation<PackageNeededPopupPage>();
            Container.RegisterTypeForNavigation<SettingsPage>();

            // ContainerControlledLifetimeManager keeps one instance per container. Every view
            // model that resolves one of these interfaces gets the same object and shares its
            // state.
            Container.RegisterType<IPermissionService, PermissionService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<IOptionsService, OptionsService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<ISettingsService, SettingsService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<IVideosService, VideosService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<IAudioService, AudioService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<ITokenService, TokenService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<IRestService, RestService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<ILoadingService, LoadingService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            // VerifyService is registered under the in-app billing plugin's purchase-verification
            // interface, not under one of the app's own interfaces.
            Container.RegisterType<Plugin.InAppBilling.Abstractions.IInAppBillingVerifyPurchase, VerifyService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<IAdsService, AdsService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<IPurchaseStatusService, PurchaseStatusService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
            Container.RegisterType<IProductsService, ProductsService>(new Microsoft.Practices.Unity.ContainerControlledLifetimeManager());
        }
    }
}
