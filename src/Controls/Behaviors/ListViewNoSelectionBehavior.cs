/*
 * Keeps a ListView from holding a selection: each ItemSelected event sets SelectedItem back to
 * null right away, so no row stays selected.
 */
using Xamarin.Forms;

namespace GALNOREL.Controls.Behaviors
{
    public class ListViewNoSelectionBehavior : Behavior<ListView>
    {
        protected override void OnAttachedTo(ListView listview)
        {
            listview.ItemSelected += OnItemSelected;

            base.OnAttachedTo(listview);
        }

        protected override void OnDetachingFrom(ListView listview)
        {
            listview.ItemSelected -= OnItemSelected;

            base.OnDetachingFrom(listview);
        }

        /// <summary>
        /// Subscribed in OnAttachedTo and removed in OnDetachingFrom, so a detached list keeps its
        /// selections.
        /// </summary>
        private void OnItemSelected(object sender, SelectedItemChangedEventArgs args)
        {
            ListView listview = (ListView)sender;

            listview.SelectedItem = null;
        }
    }
}
