using System;
using Xamarin.Forms;

namespace GALNOREL.Controls
{
    /// <summary>
    /// Label that opens its text when tapped: an e-mail address as a mailto: link, anything else
    /// as a Uri.
    /// </summary>
    public class HyperlinkLabel : Label
    {
        public HyperlinkLabel()
        {
            TextDecorations = TextDecorations.Underline;
            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OpenText) });
        }

        private void OpenText()
        {
            if (string.IsNullOrWhiteSpace(Text))
            {
                return;
            }

            var text = Text.Trim();
            // An address such as info@example.com has an @ and no scheme of its own.
            if (text.Contains("@") && !text.Contains(":"))
            {
                text = "mailto:" + text;
            }

            Device.OpenUri(new Uri(text));
        }
    }
}
