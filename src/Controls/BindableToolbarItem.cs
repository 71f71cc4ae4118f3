using System;
using Xamarin.Forms;

namespace GALNOREL.Controls
{
    /// <summary>
    /// ToolbarItem with a bindable IsVisible: while false the item is taken off its page's
    /// ToolbarItems, and it is put back when true.
    /// </summary>
    public class BindableToolbarItem : ToolbarItem
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(BindableToolbarItem), true, propertyChanged: OnIsVisibleChanged);

        /// <summary>
        /// The page the item was added to. Kept because removing the item clears its Parent.
        /// </summary>
        private Page _page;

        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }

        /// <summary>
        /// The item gets its Parent (and with it the page's binding context) when the page adds
        /// it, after its own properties are set.
        /// </summary>
        protected override void OnParentSet()
        {
            base.OnParentSet();

            if (Parent is Page page && page != _page)
            {
                if (_page != null)
                {
                    _page.BindingContextChanged -= OnPageBindingContextChanged;
                }

                _page = page;
                _page.BindingContextChanged += OnPageBindingContextChanged;
            }

            if (Parent != null && !IsVisible)
            {
                // This runs inside the ToolbarItems change that adds the item, so the item is
                // taken off once that change is over.
                Device.BeginInvokeOnMainThread(UpdateToolbarItems);
            }
        }

        private static void OnIsVisibleChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((BindableToolbarItem)bindable).UpdateToolbarItems();
        }

        /// <summary>
        /// Keeps the item's own binding context equal to the page's while it is off the page.
        /// </summary>
        private void OnPageBindingContextChanged(object sender, EventArgs e)
        {
            BindingContext = _page.BindingContext;
        }

        private void UpdateToolbarItems()
        {
            if (_page == null)
            {
                return;
            }

            var toolbarItems = _page.ToolbarItems;
            if (IsVisible && !toolbarItems.Contains(this))
            {
                toolbarItems.Add(this);
            }
            else if (!IsVisible && toolbarItems.Contains(this))
            {
                // Removing clears the Parent and the binding context inherited from it; set here
                // on the item itself, the context stays and the IsVisible binding keeps listening.
                BindingContext = _page.BindingContext;
                toolbarItems.Remove(this);
            }
        }
    }
}
