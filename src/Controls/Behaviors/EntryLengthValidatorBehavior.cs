/*
 * Caps an Entry's text length. Once attached, it checks every text change, and when the new text
 * is longer than MaxLength it puts back the previous text. With MaxLength left at 0, any non-empty
 * text is rejected.
 */
using Xamarin.Forms;

namespace GALNOREL.Controls.Behaviors
{
    public class EntryLengthValidatorBehavior : Behavior<Entry>
    {
        public int MaxLength { get; set; }

        protected override void OnAttachedTo(Entry bindable)
        {
            base.OnAttachedTo(bindable);

            bindable.TextChanged += OnEntryTextChanged;
        }

        protected override void OnDetachingFrom(Entry bindable)
        {
            base.OnDetachingFrom(bindable);

            bindable.TextChanged -= OnEntryTextChanged;
        }

        void OnEntryTextChanged(object sender, TextChangedEventArgs e)
        {
            Entry entry = (Entry)sender;
            if (entry.Text != null && entry.Text.Length > MaxLength)
            {
                // Unhooks the handler so that restoring OldTextValue does not re-enter this
                // method, then hooks it again afterwards.
                entry.TextChanged -= OnEntryTextChanged;

                entry.Text = e.OldTextValue;

                entry.TextChanged += OnEntryTextChanged;
            }
        }
    }
}
