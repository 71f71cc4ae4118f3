/*
 * Code-behind for a Xamarin.Forms page whose constructor loads its XAML-defined layout.
 */
using Xamarin.Forms;



using Xamarin.Forms.Xaml;

using GALNOREL.Extensions;

namespace GALNOREL.Views
{
	public partial class AboutPage : ContentPage
	{
		public AboutPage ()
		{
			InitializeComponent ();
		}
	}
}
