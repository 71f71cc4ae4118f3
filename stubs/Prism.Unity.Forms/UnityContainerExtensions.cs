// Stand-in for Prism.Unity.Forms' RegisterTypeForNavigation extension (the library is not served here).
using Unity;
using Unity.Injection;

namespace Prism.Unity
{
    public static class UnityContainerExtensions
    {
        /// <summary>
        /// Registers the page type as object under its class name, the name NavigateAsync takes;
        /// the page is made with its parameterless constructor.
        /// </summary>
        public static IUnityContainer RegisterTypeForNavigation<TView>(this IUnityContainer container)
        {
            return container.RegisterType<object, TView>(typeof(TView).Name, new InjectionConstructor());
        }
    }
}
