// Stand-in for Prism.Unity.Forms' Prism.Unity.IPlatformInitializer (the library is not served here).
using Unity;

namespace Prism.Unity
{
    /// <summary>
    /// Lets the phone's project register its own types in the application's container.
    /// </summary>
    public interface IPlatformInitializer
    {
        void RegisterTypes(IUnityContainer container);
    }
}
