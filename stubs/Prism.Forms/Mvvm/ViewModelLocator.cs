// Stand-in for Prism.Forms' Prism.Mvvm.ViewModelLocator (the library is not served here).
using Xamarin.Forms;

namespace Prism.Mvvm
{
    /// <summary>
    /// The attached property that the XAML sets: prism:ViewModelLocator.AutowireViewModel="True".
    /// </summary>
    public static class ViewModelLocator
    {
        public static readonly BindableProperty AutowireViewModelProperty =
            BindableProperty.CreateAttached("AutowireViewModel", typeof(bool), typeof(ViewModelLocator), false,
                propertyChanged: OnAutowireViewModelChanged);

        public static bool GetAutowireViewModel(BindableObject bindable)
        {
            return (bool)bindable.GetValue(AutowireViewModelProperty);
        }

        public static void SetAutowireViewModel(BindableObject bindable, bool value)
        {
            bindable.SetValue(AutowireViewModelProperty, value);
        }

        /// <summary>
        /// Runs once per view (the property changes only from false to true), even when a base
        /// page's XAML and the derived page's XAML both set it.
        /// </summary>
        static void OnAutowireViewModelChanged(BindableObject bindable, object oldValue, object newValue)
        {
            if ((bool)newValue)
                ViewModelLocationProvider.AutowireViewModelChanged(bindable, viewModel => bindable.BindingContext = viewModel);
        }
    }
}
