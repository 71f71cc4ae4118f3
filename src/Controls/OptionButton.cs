/*
 * A tappable option tile built in code: an image, a centred label below it, and a small lock laid
 * over the image's top-right corner. Initialize checks whether the package has been purchased and
 * reads the shared-videos count to set OptionButtonStatus. That status controls both the lock and
 * what a tap does. A selectable button clears the selection of the buttons in OptionButtons,
 * selects itself, and can preview its image or play its sound. A locked button explains what is
 * missing with an alert or a popup.
 */
using System;
using System.Collections.Generic;
using Prism.Events;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using GALNOREL.Enums;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using GALNOREL.Resources;
using GALNOREL.ViewModels;
using GALNOREL.Views;
using Xamarin.Forms;

namespace GALNOREL.Controls
{
    /// <summary>
    /// One choice of an option: its image, its text below and a lock in the image's corner while
    /// it cannot be selected. Set the properties, then call Initialize.
    /// </summary>
    public class OptionButton : ContentView
    {
        /// <summary>
        /// Set by the constructor. The products and options services are read only by Initialize;
        /// the dialog and audio services are used only by a tap.
        /// </summary>
        private readonly IPageDialogService _pageDialogService;
        private readonly IOptionsService _optionsService;
        private readonly IProductsService _productsService;
        private readonly IAudioService _audioService;

        private readonly Image _image;
        private readonly Label _label;
        private readonly Button _lock;

        /// <summary>
        /// The setters of IsSelected and OptionButtonStatus also update the visuals, so change
        /// these values through the properties and not the fields.
        /// </summary>
        private bool _isSelected;
        private EOptionButtonStatus _optionButtonStatus;

        #region -- Public Properties --
        /// <summary>
        /// Sent to the web service as the option's value when this button is selected.
        /// </summary>
        public string Value { get; set; }

        public ImageSource ImagePath
        {
            get { return _image.Source; }
            set { _image.Source = value; }
        }

        /// <summary>
        /// Raw audio bytes. They play only on a tap that selects the button while PreviewSound is
        /// set.
        /// </summary>
        public byte[] Sound { get; set; }

        public bool PreviewImage { get; set; }

        public bool PreviewSound { get; set; }

        /// <summary>
        /// Compared with the saved shared-videos count in Initialize: a value of 3 locks the button
        /// while fewer than 3 videos have been shared.
        /// </summary>
        public int NumSharedVideosToEnable { get; set; }

        /// <summary>
        /// The package product that enables this button, or null when no package is needed.
        /// </summary>
        public ProductViewModel PackageToEnable { get; set; }

        public string Text
        {
            get { return _label.Text; }
            set { _label.Text = value; }
        }

        /// <summary>
        /// All the buttons of this button's option, this one included.
        /// </summary>
        public List<OptionButton> OptionButtons { get; set; }

        /// <summary>
        /// Selection is shown only by colour: a dark background with white text when selected, a
        /// transparent background with black text otherwise.
        /// </summary>
        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                BackgroundColor = value ? Color.FromHex("474040") : Color.Transparent;
                _label.TextColor = value ? Color.White : Color.Black;
            }
        }

        public bool IsLockVisible
        {
            get { return _lock.IsVisible; }
            set { _lock.IsVisible = value; }
        }

        /// <summary>
        /// Setting the status also shows the lock, unless the status is CanBeSelected.
        /// </summary>
        public EOptionButtonStatus OptionButtonStatus
        {
            get { return _optionButtonStatus; }
            set
            {
                _optionButtonStatus = value;
                // The lock shows for both PackageNeeded and MoreSharedVideosNeeded.
                IsLockVisible = value != EOptionButtonStatus.CanBeSelected;
            }
        }
        #endregion

        #region -- Constructors --
        public OptionButton(IPageDialogService pageDialogService, IOptionsService optionsService, IProductsService productsService, IAudioService audioService, IEventAggregator eventAggregator)
        {
            _pageDialogService = pageDialogService;
            _optionsService = optionsService;
            _productsService = productsService;
            _audioService = audioService;

            // Fill with a fixed 100 by 75 request stretches every option image into the same 4:3
            // box, whatever its own proportions.
            _image = new Image
            {
                Aspect = Aspect.Fill,
                WidthRequest = 100,
                HeightRequest = 75
            };

            _label = new Label
            {
                Style = Device.Styles.BodyStyle,
                TextColor = Color.Black,
                HorizontalTextAlignment = TextAlignment.Center
            };

            // InputTransparent lets taps on the lock fall through to the tile's own tap
            // recognizer, so a locked button still responds by explaining why it is locked.
            _lock = new Button
            {
                ImageSource = "ic_lock_outline_white_18dp.png",
                CornerRadius = 7,
                WidthRequest = 20,
                HeightRequest = 20,
                Margin = 3,
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.Start,
                InputTransparent = true,
                IsVisible = false
            };

            // Both rows size to their content. The lock shares row 0 with the image and is drawn
            // over it because it is added after the image.
            var grid = new Grid
            {
                RowDefinitions =
                {
                    new RowDefinition { Height = GridLength.Auto },
                    new RowDefinition { Height = GridLength.Auto }
                },
                RowSpacing = 0
            };
            grid.Children.Add(_image, 0, 0);
            grid.Children.Add(_lock, 0, 0);
            grid.Children.Add(_label, 0, 1);

            Padding = 3;
            Content = grid;
            // Goes through the setter so the unselected colours are actually applied, not just
            // stored in the field.
            IsSelected = false;

            GestureRecognizers.Add(new TapGestureRecognizer { Command = new Command(OnTapped) });
        }
        #endregion

        #region -- Public Methods --
        /// <summary>
        /// Sets the status from the package and the shared-videos count, and colours the lock
        /// with the package's colour.
        /// </summary>
        public void Initialize()
        {
            // The package check comes first, so a button that needs both an unbought package and
            // more shared videos reports PackageNeeded. A null PackageToEnable goes straight to
            // the videos check.
            if (PackageToEnable != null && !_productsService.IsPackagePurchased(PackageToEnable.ID))
            {
                OptionButtonStatus = EOptionButtonStatus.PackageNeeded;
            }
            else if (NumSharedVideosToEnable > _optionsService.SharedVideosViewModel.Number)
            {
                OptionButtonStatus = EOptionButtonStatus.MoreSharedVideosNeeded;
            }
            else
            {
                OptionButtonStatus = EOptionButtonStatus.CanBeSelected;
            }

            _lock.BackgroundColor = PackageToEnable != null ? PackageToEnable.Color : _productsService.DefaultPackageColor;
        }
        #endregion

        #region -- Private Helpers --
        /// <summary>
        /// Each step is awaited, so the image popup is pushed before the sound starts.
        /// </summary>
        private async void OnTapped()
        {
            switch (OptionButtonStatus)
            {
                case EOptionButtonStatus.CanBeSelected:
                    // Clearing every button in the group, this one included, before setting
                    // IsSelected leaves this button as the only selected one.
                    if (OptionButtons != null)
                    {
                        foreach (var optionButton in OptionButtons)
                        {
                            optionButton.IsSelected = false;
                        }
                    }
                    IsSelected = true;

                    if (PreviewImage)
                    {
                        var imagePopupPage = new ImagePopupPage();
                        ((ImagePopupPageViewModel)imagePopupPage.BindingContext).ImagePath = ImagePath;
                        await PopupNavigation.PushAsync(imagePopupPage);
                    }

                    if (PreviewSound && Sound != null)
                    {
                        // The phone's audio service takes the sound as Base64 text.
                        await _audioService.PlayAudioAsync(Convert.ToBase64String(Sound));
                    }
                    break;

                case EOptionButtonStatus.MoreSharedVideosNeeded:
                    // NumSharedVideosToEnable is passed as the format argument, so the message can
                    // state how many shared videos are required.
                    await _pageDialogService.DisplayAlertAsync(
                        AppResources.MoreSharedVideosNeededTitle,
                        string.Format(AppResources.MoreSharedVideosNeededBody, NumSharedVideosToEnable),
                        AppResources.OK);
                    break;

                case EOptionButtonStatus.PackageNeeded:
                    var packageNeededPopupPage = new PackageNeededPopupPage();
                    var viewModel = (PackageNeededPopupPageViewModel)packageNeededPopupPage.BindingContext;
                    viewModel.PackageNeededTitle = AppResources.PackageNeededTitle;
                    // PackageToEnable is set here whenever the status came from Initialize, which
                    // chooses PackageNeeded only for a non-null package.
                    viewModel.PackageNeededBody = string.Format(AppResources.PackageNeededBody, PackageToEnable.Name);
                    await PopupNavigation.PushAsync(packageNeededPopupPage);
                    break;
            }
        }
        #endregion
    }
}
