using Xamarin.Forms;

namespace GALNOREL.Controls
{
    /// <summary>
    /// StackLayout that carries the two colours of a vertical gradient; a platform renderer paints
    /// it from StartColor to EndColor.
    /// </summary>
    public class GradientColorStackLayout : StackLayout
    {
        public static readonly BindableProperty StartColorProperty = BindableProperty.Create(nameof(StartColor), typeof(Color), typeof(GradientColorStackLayout), Color.Default);

        public static readonly BindableProperty EndColorProperty = BindableProperty.Create(nameof(EndColor), typeof(Color), typeof(GradientColorStackLayout), Color.Default);

        public Color StartColor
        {
            get { return (Color)GetValue(StartColorProperty); }
            set { SetValue(StartColorProperty, value); }
        }

        public Color EndColor
        {
            get { return (Color)GetValue(EndColorProperty); }
            set { SetValue(EndColorProperty, value); }
        }
    }
}
