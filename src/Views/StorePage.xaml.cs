/*
 * Code-behind for a Xamarin.Forms page whose layout is defined in XAML.
 */
using System;
using Xamarin.Forms;

namespace GALNOREL.Views
{
  public partial class StorePage : ContentPage
  {
    public StorePage()
    {
      // Builds the XAML-declared controls; it must run before any named element is used.
      InitializeComponent();
    }

    void ListView_ItemTapped(System.Object sender, Xamarin.Forms.ItemTappedEventArgs e)
    {

    }
  }
}
