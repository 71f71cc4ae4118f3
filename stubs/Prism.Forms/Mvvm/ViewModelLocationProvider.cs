// Stand-in for Prism.Forms' Prism.Mvvm.ViewModelLocationProvider (the library is not served here).
using System;

namespace Prism.Mvvm
{
    /// <summary>
    /// Finds a view's view model by name (Namespace.Views.XPage gives Namespace.ViewModels.XPageViewModel,
    /// in the view's assembly) and creates it through the factory that the application sets.
    /// </summary>
    public static class ViewModelLocationProvider
    {
        static Func<object, Type, object> _defaultViewModelFactory = (view, type) => Activator.CreateInstance(type);

        /// <summary>
        /// Sets the factory that creates a view model for a view: (view, view model type) => view model.
        /// </summary>
        public static void SetDefaultViewModelFactory(Func<object, Type, object> viewModelFactory)
        {
            _defaultViewModelFactory = viewModelFactory;
        }

        /// <summary>
        /// Creates the view model of the view and hands it to setDataContext; does nothing when the
        /// view has no view model type.
        /// </summary>
        public static void AutowireViewModelChanged(object view, Action<object> setDataContext)
        {
            Type viewType = view.GetType();
            string viewModelName = viewType.FullName.Replace(".Views.", ".ViewModels.") + "ViewModel";
            Type viewModelType = viewType.Assembly.GetType(viewModelName);
            if (viewModelType == null)
                return;

            setDataContext(_defaultViewModelFactory(view, viewModelType));
        }
    }
}
