/*
 * Builds a vertical block for one option. It has a dark title bar with the title text and an
 * image, a description label, and a horizontally scrolling row that holds the given OptionButton
 * views. The same list is kept in OptionButtons, so the row and the later selection lookup share
 * the same button instances. The Items collection of BindableStackLayout is created here before
 * anything is appended to it.
 */
using GALNOREL.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace GALNOREL.Controls
{
    public class OptionControl : BindableStackLayout
    {
        public string Name { get; set; }
        public List<OptionButton> OptionButtons { get; set; }

        public OptionControl(string name, string title, string description, List<OptionButton> optionButtons)
        {
            Name = name;
            OptionButtons = optionButtons;

            this.Orientation = StackOrientation.Vertical;

            // Items has to exist before the title grid, description label and scroll view are
            // appended below.
            Items = new ObservableCollection<View>();

            // Create title layout
            Grid gridTitle = new Grid()
            {
                ColumnDefinitions = new ColumnDefinitionCollection()
                {
                    new ColumnDefinition() { Width = GridLength.Star },
                    new ColumnDefinition() { Width = 150 }
                },
                BackgroundColor = Color.FromHex("474040")
            };

            // Column 0 takes whatever width is left after the fixed 150-unit image column in
            // column 1.
            gridTitle.Children.Add(new Label()
            {
                Text = title,
                Style = Device.Styles.TitleStyle,
                TextColor = Color.White,
                Margin = new Thickness(20, 0, 0, 0)
            }, 0, 0);

            gridTitle.Children.Add(new Image()
            {
                Source = "title_image.png",
                Aspect = Aspect.AspectFit,
                Margin = new Thickness(0, 0, 5, 0)
            }, 1, 0);
            
            // Add the title layout
            Items.Add(gridTitle);

            // Label "description"
            Items.Add(new Label()
            {
                Text = description,
                Style = Device.Styles.BodyStyle,
                TextColor = Color.Black,
                Margin = new Thickness(20, 0, 0, 0),
            });

            var packageButtons = new BindableStackLayout() { Orientation = StackOrientation.Horizontal };
            packageButtons.Items = new ObservableCollection<View>();
            foreach (var optionButton in optionButtons)
            {
                packageButtons.Items.Add(optionButton);
            }

            // Add ScrollView and add the StackLayout there
            var scroll = new ScrollView()
            {
                Margin = new Thickness(20, 0, 20, 0),
                Orientation = ScrollOrientation.Horizontal,
                Content = packageButtons
            };
                       
            Items.Add(scroll);
        }           

        public OptionButton GetOptionButtonSelected()
        {
            // Returns the first button whose IsSelected is true, or null when none is. If several
            // are selected, the list order decides which one is returned.
            return OptionButtons.Where(o => o.IsSelected == true).FirstOrDefault();
        }
    }
}
