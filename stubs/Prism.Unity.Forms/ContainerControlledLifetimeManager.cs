// Stand-in for the old Microsoft.Practices.Unity.ContainerControlledLifetimeManager that App.xaml.cs names:
// Unity 5 has this class under Unity.Lifetime.
namespace Microsoft.Practices.Unity
{
    /// <summary>
    /// One instance per container.
    /// </summary>
    public class ContainerControlledLifetimeManager : global::Unity.Lifetime.ContainerControlledLifetimeManager
    {
    }
}
