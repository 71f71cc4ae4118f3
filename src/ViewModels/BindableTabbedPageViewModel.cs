/*
 * Holds an observable list of pages that a tabbed page can bind to as its tabs.
 */
using Prism.Mvvm;
using System.Collections.ObjectModel;
using Xamarin.Forms;

namespace GALNOREL.ViewModels
{
    public class BindableTabbedPageViewModel : BindableBase
    {
        #region -- Public Properties --
        private ObservableCollection<Page> _tabs;
        public ObservableCollection<Page> Tabs
        {
            get { return _tabs; }
            private set { SetProperty(ref _tabs, value); }
        }
        #endregion

        #region -- Constructors --
        public BindableTabbedPageViewModel()
        {
            // Assigned to the field, so no change notice fires; the private setter keeps this one
            // collection, and tabs change by editing it in place.
            _tabs = new ObservableCollection<Page>();
        }
        #endregion
    }
}
