/*
 * A ContentView whose height is tied to its width: it asks for the full width it is offered and a
 * height of that width times AspectRatio, and measures itself again whenever AspectRatio changes.
 */
using Xamarin.Forms;

namespace GALNOREL.Controls
{
    /// <summary>
    /// ContentView as high as its width times AspectRatio (0.75 gives a 4:3 box).
    /// </summary>
    public class AspectRatioContainer : ContentView
    {
        public static readonly BindableProperty AspectRatioProperty = BindableProperty.Create(nameof(AspectRatio), typeof(double), typeof(AspectRatioContainer), 1d, propertyChanged: OnAspectRatioChanged);

        public double AspectRatio
        {
            get { return (double)GetValue(AspectRatioProperty); }
            set { SetValue(AspectRatioProperty, value); }
        }

        protected override SizeRequest OnMeasure(double widthConstraint, double heightConstraint)
        {
            // With the default of 1 the box is square; a width constraint of 200 with AspectRatio
            // 0.75 requests 200 by 150.
            return new SizeRequest(new Size(widthConstraint, widthConstraint * AspectRatio));
        }

        private static void OnAspectRatioChanged(BindableObject bindable, object oldValue, object newValue)
        {
            ((AspectRatioContainer)bindable).InvalidateMeasure();
        }
    }
}
