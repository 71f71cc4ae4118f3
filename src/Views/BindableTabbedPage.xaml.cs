/*
 * Extends the tabbed page so a view model can bind its tabs and selection. Setting Children copies
 * the supplied pages into the real tab list. If the collection raises change notifications, later
 * adds, removes and resets are mirrored onto the tabs. When the user changes tabs, the current
 * page is written to SelectedPage, and its TwoWay binding carries the change back to the view
 * model.
 */
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq.Expressions;
using Prism.Mvvm;
using Prism.Services;
using Prism.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNOREL.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class BindableTabbedPage : TabbedPage
    {
        public static readonly BindableProperty ChildrenProperty = BindableProperty.Create("Children", typeof(IEnumerable<Page>), typeof(BindableTabbedPage), default(IEnumerable<Page>), BindingMode.OneWay, null, OnItemsSourcePropertyChanged);
        public static readonly BindableProperty SelectedPageProperty = BindableProperty.Create("SelectedPage", typeof(Page), typeof(BindableTabbedPage), default(Page), BindingMode.TwoWay);

        #region Children

        public new IEnumerable<Page> Children
        {
            // Returns the tabs actually shown rather than the bound value, so it reflects mirrored
            // changes.
            get { return base.Children; }
            set { SetValue(ChildrenProperty, value); }
        }

        #endregion

        #region SelectedPage

        public Page SelectedPage
        {
            get { return (Page)GetValue(SelectedPageProperty); }
            set { SetValue(SelectedPageProperty, value); }
        }

        #endregion

        #region Constructors

        public BindableTabbedPage ()
		{
			InitializeComponent ();
        }

        #endregion

        #region Overrides

        static void OnItemsSourcePropertyChanged (BindableObject bindable, object value, object newValue)
        {
            var tabbedPage = (TabbedPage)bindable;

            // The change handler is attached before the initial copy below.
            if (newValue is INotifyCollectionChanged itemsSource)
            {
                itemsSource.CollectionChanged += (sender, args) =>
                {
                    // A cleared collection sends Reset with no item lists.
                    if (args.Action == NotifyCollectionChangedAction.Reset)
                        tabbedPage.Children.Clear();

                    // A Replace event carries both lists, so the new page is added before the old
                    // one is removed.
                    if (args.NewItems != null)
                    {
                        foreach (var item in args.NewItems)
                            tabbedPage.Children.Add((Page)item);
                    }

                    if (args.OldItems != null)
                    {
                        foreach (var item in args.OldItems)
                            tabbedPage.Children.Remove((Page)item);
                    }
                };
            }

            // Every item must be a Page, or the cast throws InvalidCastException.
            if (newValue is IEnumerable itemList)
            {
                // Clearing first keeps tabs from a previously bound collection from piling up.
                tabbedPage.Children.Clear();
                foreach (var item in itemList)
                    tabbedPage.Children.Add((Page)item);
            }
        }

        protected override void OnCurrentPageChanged ()
        {
            base.OnCurrentPageChanged();
            // Writing through the TwoWay property sends the user's tab choice back to the bound
            // source.
            SelectedPage = CurrentPage;
        }

        #endregion
    }
}
