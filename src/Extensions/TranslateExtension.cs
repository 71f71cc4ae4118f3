using System;
using GALNOREL.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace GALNOREL.Extensions
{
    /// <summary>
    /// {Ext:Translate Text=Key} in XAML: the AppResources string of that key in AppResources.Culture.
    /// </summary>
    [ContentProperty("Text")]
    public class TranslateExtension : IMarkupExtension
    {
        public string Text { get; set; }

        public object ProvideValue(IServiceProvider serviceProvider)
        {
            if (Text == null)
            {
                return string.Empty;
            }

            return AppResources.ResourceManager.GetString(Text, AppResources.Culture);
        }
    }
}
