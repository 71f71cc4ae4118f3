/*
 * Mirrors an ObservableCollection of views into a StackLayout's children. Assigning Items moves
 * the CollectionChanged subscription from the old collection to the new one and rebuilds the
 * children. After that, adds and removes are applied one view at a time, and any other change
 * rebuilds the whole child list from Items.
 */
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using Xamarin.Forms;

namespace GALNOREL.Controls
{
    /// <summary>
    /// StackLayout whose children are the views of Items. Later adds, removes and clears of the
    /// collection are copied to the children, so Items can be assigned first and filled after.
    /// </summary>
    public class BindableStackLayout : StackLayout
    {
        public static readonly BindableProperty ItemsProperty = BindableProperty.Create(nameof(Items), typeof(ObservableCollection<View>), typeof(BindableStackLayout), null, propertyChanged: OnItemsChanged);

        public ObservableCollection<View> Items
        {
            get { return (ObservableCollection<View>)GetValue(ItemsProperty); }
            set { SetValue(ItemsProperty, value); }
        }

        /// <summary>
        /// Unsubscribing keeps a replaced collection from still changing this layout's children. A
        /// null value on either side skips that step, and a null new value leaves the layout with
        /// no children.
        /// </summary>
        private static void OnItemsChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var layout = (BindableStackLayout)bindable;

            if (oldValue is ObservableCollection<View> oldItems)
            {
                oldItems.CollectionChanged -= layout.OnItemsCollectionChanged;
            }

            if (newValue is ObservableCollection<View> newItems)
            {
                newItems.CollectionChanged += layout.OnItemsCollectionChanged;
            }

            layout.ResetChildren();
        }

        private void OnItemsCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Add:
                    // Inserting from NewStartingIndex keeps the children in the collection's
                    // order: two views added at index 1 become children 1 and 2.
                    var index = e.NewStartingIndex;
                    foreach (View view in e.NewItems)
                    {
                        Children.Insert(index++, view);
                    }
                    break;

                case NotifyCollectionChangedAction.Remove:
                    foreach (View view in e.OldItems)
                    {
                        // Removes each view by reference, not by OldStartingIndex, so the
                        // children's positions don't need to match the event's index.
                        Children.Remove(view);
                    }
                    break;

                default:
                    // Reset (Clear), Replace and Move: rebuilt from the collection.
                    ResetChildren();
                    break;
            }
        }

        private void ResetChildren()
        {
            // Clearing first stops views that are already children from being added a second time
            // during a rebuild.
            Children.Clear();

            if (Items != null)
            {
                foreach (var view in Items)
                {
                    Children.Add(view);
                }
            }
        }
    }
}
