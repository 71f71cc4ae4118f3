/*
 * Drives the page that builds a new video from an image the user picks. TapImageCommand opens an
 * image-source popup. The popup's ImagePathSelectedEvent, heard only between OnAppearing and
 * OnDisappearing, hands back the image and its bytes. GetOptionsAsync sends those bytes to the
 * loading service and turns each returned option into an OptionControl holding OptionButtons.
 * OkCommand is enabled only while options exist and no request runs. CreateVideo sends the chosen
 * button values as JSON, then returns the new video to the previous page.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Newtonsoft.Json;
using PCLStorage;
using Plugin.InAppBilling;
using Plugin.Media;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using GALNOREL.Controls;
using GALNOREL.Enums;
using GALNOREL.Events;
using GALNOREL.Extensions;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using GALNOREL.Models;
using GALNOREL.Resources;
using GALNOREL.Views;
using Xamarin.Forms;

namespace GALNOREL.ViewModels
{
    public class NewVideoPageViewModel : BindableBase
	{
		#region Services
		private readonly IEventAggregator _eventAggregator;
		private readonly INavigationService _navigationService;
		private readonly IPageDialogService _pageDialogService;
		private readonly IOptionsService _optionsService;
		private readonly IVideosService _videosService;
		private readonly ILoadingService _loadingService;
		private readonly IAdsService _adsService;
		private readonly IProductsService _productsService;
		private readonly IAudioService _audioService;
		#endregion

		#region Property
		private ImageSource _imagePath;
		public ImageSource ImagePath
		{
			get { return _imagePath; }
			set
			{
				// IsImageSelected is recomputed only on a real change, so setting null, as
				// SelectImage and a failed options request do, hides the image state.
				if (SetProperty(ref _imagePath, value))
				{
					IsImageSelected = value != null;
				}
			}
		}

		private bool _isImageSelected;
		public bool IsImageSelected
		{
			get { return _isImageSelected; }
			set { SetProperty(ref _isImageSelected, value); }
		}

		/// <summary>
		/// Filled from the popup before GetOptionsAsync runs, then sent again with the video
		/// request in CreateVideo.
		/// </summary>
		private byte[] _imageByteArray;

		private ObservableCollection<View> _options;
		public ObservableCollection<View> Options
		{
			get { return _options; }
			set
			{
				// Only a new collection reference reaches this setter; Add and Clear on the
				// existing collection are tracked by OptionsCollectionChangeHandler instead.
				if (SetProperty(ref _options, value))
				{
					OptionsLoaded = Options != null && Options.Count > 0;
				}
			}
		}

		private bool _optionsLoaded;
		public bool OptionsLoaded
		{
			get { return _optionsLoaded; }
			set
			{
				if (SetProperty(ref _optionsLoaded, value))
				{
					// OkCommand's CanExecute reads this flag, so the button must be told to query
					// it again.
					OkCommand.RaiseCanExecuteChanged();
				}
			}
		}

		private readonly IFolder _rootFolder;
		private string _programName;
		public string ProgramName
		{
			get { return _programName; }
			set { SetProperty(ref _programName, value); }
		}

		private bool _isProcessing;
		public bool IsProcessing
		{
			get { return _isProcessing; }
			set
			{
				if (SetProperty(ref _isProcessing, value))
				{
					OkCommand.RaiseCanExecuteChanged();
				}
			}
		}

		public RewardedVideoViewModel RewardedVideoViewModel { get; }

		/// <summary>
		/// Set when the popup opens and cleared once its image is taken; while it is null,
		/// OnImagePathSelected does nothing.
		/// </summary>
		private SelectImageSourcePopupPageViewModel _selectImageSourcePopupPageViewModel;
		#endregion

		#region Constructor
		public NewVideoPageViewModel(IEventAggregator eventAggregator, INavigationService navigationService, IPageDialogService pageDialogService, IOptionsService optionsService, IVideosService videosService, ILoadingService loadingService, IAdsService adsService, IProductsService productsService, IAudioService audioService)
		{
			_eventAggregator = eventAggregator;
			_navigationService = navigationService;
			_pageDialogService = pageDialogService;
			_optionsService = optionsService;
			_videosService = videosService;
			_loadingService = loadingService;
			_adsService = adsService;
			_productsService = productsService;
			_audioService = audioService;

			// Commands are built first so OkCommand exists before any setter that raises its
			// CanExecuteChanged.
			InitializeCommands();

			RewardedVideoViewModel = _adsService.RewardedVideoViewModel;

			ProgramName = ConfigurationManager.AppSettings.DefaultProgramName;

			Options = new ObservableCollection<View>();
			// Attached to the constructor's instance only; a later reassignment of Options would
			// not carry this handler.
			Options.CollectionChanged += OptionsCollectionChangeHandler;

			_rootFolder = FileSystem.Current.LocalStorage;

			CrossMedia.Current.Initialize();

			/* Ads */
			if (Device.RuntimePlatform == Device.iOS)
			{
				_adsService.ShowAd();
			}
		}
		#endregion

		#region Commands
		public DelegateCommand TapImageCommand { get; protected set; }
		public DelegateCommand RewardedCommand { get; protected set; }
		public DelegateCommand OkCommand { get; protected set; }
		public DelegateCommand CancelCommand { get; protected set; }
		#endregion

		#region Methods
		public void OnAppearing()
		{
			// The subscriptions live only while the page is visible and are paired with the
			// Unsubscribe calls in OnDisappearing.
			_eventAggregator.GetEvent<NavigateToStoreEvent>().Subscribe(OnNavigateToStore);
			_eventAggregator.GetEvent<ImagePathSelectedEvent>().Subscribe(OnImagePathSelected);
			// Applies a reward earned while the page was hidden, such as while the rewarded ad
			// played.
			UpdateRewarded();
		}

		public void OnDisappearing()
		{
			_eventAggregator.GetEvent<NavigateToStoreEvent>().Unsubscribe(OnNavigateToStore);
			_eventAggregator.GetEvent<ImagePathSelectedEvent>().Unsubscribe(OnImagePathSelected);
		}

		private void InitializeCommands()
		{
			TapImageCommand = new DelegateCommand(async () => await SelectImage());
			RewardedCommand = new DelegateCommand(() => ShowRewarded(true));
			// For example, OK stays disabled with zero option controls, or while IsProcessing is
			// true during a video request.
			OkCommand = new DelegateCommand(() => CreateVideo(), () => OptionsLoaded && !IsProcessing);
			CancelCommand = new DelegateCommand(() => Cancel());
		}

		private void OptionsCollectionChangeHandler(object sender, NotifyCollectionChangedEventArgs e)
		{
			OptionsLoaded = Options != null && Options.Count > 0;
		}

		private async Task GetOptionsAsync()
		{
			/* Clear options */
			Options.Clear();

			/* Call WS */
			var webserviceOptions = await _loadingService.GetOptionsAsync(_imageByteArray);

			// A null result means no options came back; the else branch clears the image so the
			// user picks again.
			if (webserviceOptions != null)
			{
				/* Create controls */
				foreach (var webserviceOption in webserviceOptions)
				{
					var currentNumSharedVideos = _optionsService.SharedVideosViewModel.Number;

					/* Select the subOption to set */
					var subOptionSelected = (from so in webserviceOption.SubOptions
											 where so.NumSharedVideos <= currentNumSharedVideos
											 orderby so.Priority
											 select so).FirstOrDefault();

					var optionButtons = new List<OptionButton>();
					foreach (var subOption in webserviceOption.SubOptions)
					{
						var optionButton = new OptionButton(_pageDialogService, _optionsService, _productsService, _audioService, _eventAggregator);
						// Image and Sound arrive as base64 text.
						var byteArray = Convert.FromBase64String(subOption.Image);
						optionButton.Value = subOption.Value;
						// The factory opens a fresh MemoryStream over the same bytes each time the
						// image is loaded.
						optionButton.ImagePath = ImageSource.FromStream(() => new MemoryStream(byteArray));
						if (subOption.Sound != null)
						{
							optionButton.Sound = Convert.FromBase64String(subOption.Sound);
						}
						optionButton.PreviewImage = subOption.PreviewImage;
						optionButton.PreviewSound = subOption.PreviewSound;
						optionButton.NumSharedVideosToEnable = subOption.NumSharedVideos;
						ProductViewModel packageToEnabled = null;
						if (!String.IsNullOrWhiteSpace(subOption.PackageToEnabled))
						{
							packageToEnabled = _productsService.GetProduct(subOption.PackageToEnabled);
						}
						optionButton.PackageToEnable = packageToEnabled;
						optionButton.Text = subOption.Title;
						// Every button of one option shares this list, which fills as the loop
						// runs, so each button can reach its siblings.
						optionButton.OptionButtons = optionButtons;
						optionButton.Initialize();

						/* Selected */
						if (subOptionSelected == subOption)
						{
							optionButton.IsSelected = true;
						}

						optionButtons.Add(optionButton);
					}

					var optionControl = new OptionControl(webserviceOption.Name, webserviceOption.Title, webserviceOption.Description, optionButtons);
					Options.Add(optionControl);
				}

				/* Show rewarded */
				ShowRewarded(false);
			}
			else
			{
				ImagePath = null;
			}

			// Re-checks OK after the collection was rebuilt or left empty.
			OkCommand.RaiseCanExecuteChanged();
		}

		private async Task SelectImage()
		{
			/* Clear options */
			Options.Clear();
			// Clearing the options disables OK until the new image's options load.
			ImagePath = null;

			var selectImageSourcePopupPage = new SelectImageSourcePopupPage();
			// The cast yields null for any other BindingContext type, and the later selection
			// event is then ignored.
			_selectImageSourcePopupPageViewModel = selectImageSourcePopupPage.BindingContext as SelectImageSourcePopupPageViewModel;
			await PopupNavigation.PushAsync(selectImageSourcePopupPage);
		}

		private async void ShowRewarded(bool force)
		{
			// The ad must already be loaded. Then force, from RewardedCommand, is enough;
			// otherwise a locked button must exist. Each View in Options is cast to OptionControl.
			if (Options != null && RewardedVideoViewModel.RewardedVideoStatus == ERewardedVideoStatus.Loaded && (force || Options.ToList().Exists(o => ((OptionControl)o).OptionButtons.Exists(b => b.IsLockVisible))))
			{
				var result = await _pageDialogService.DisplayAlertAsync(AppResources.RewardVideoTitle, AppResources.RewardVideoDescription, AppResources.OK, AppResources.Cancel);
				if (result)
				{
					_adsService.ShowRewarded();
				}
			}
		}

		private async void CreateVideo()
		{
			// Disables OK during the request so the video is not requested twice.
			IsProcessing = true;

			/* Ads */
			if (Device.RuntimePlatform == Device.Android)
			{
				_adsService.ShowAd();
			}

			/* Create parameters data */
			var parameters = new Dictionary<string, string>
			{
				{ ConfigurationManager.AppSettings.WebServiceOptionsKey, GetSelectedOptions() }
			};

			/* Call webservice */
			var videoGALNOREL = await _loadingService.GetVideoAsync(ProgramName, _imageByteArray, parameters);
			if (videoGALNOREL != null)
			{
				var navigationParameters = new NavigationParameters
				{
					{ EVideoAction.Add.ToString(), videoGALNOREL }
				};

				// The previous page receives the new video under the key EVideoAction.Add.
				await _navigationService.GoBackAsync(navigationParameters);
			}

			// Reset even when no video came back, so the user can try again.
			IsProcessing = false;
		}

		private string GetSelectedOptions()
		{
			var optionValues = new Dictionary<string, string>();

			// The program name goes into the same JSON object as the option values.
			optionValues.Add(ConfigurationManager.AppSettings.WebServiceProgramNameKey, ProgramName);

			foreach (OptionControl optionControl in Options)
			{
				var optionButton = optionControl.GetOptionButtonSelected();
				if (optionButton != null)
				{
					// Options with no selected button are left out of the JSON.
					optionValues.Add(optionControl.Name, optionButton.Value);
				}
			}

			// The result has the form {"<program name key>": "<ProgramName>", "<option name>":
			// "<button value>"}.
			return JsonConvert.SerializeObject(optionValues);
		}

		private async void Cancel()
		{
			await _navigationService.GoBackAsync();
		}

		private async void OnNavigateToStore()
		{
			// Asks for the store page first, then leaves this page.
			_eventAggregator.GetEvent<NavigateToPageEvent>().Publish(new NavigateToPageEventArgs { PageName = nameof(StorePage) });

			await _navigationService.GoBackAsync();
		}

		private bool UpdateRewarded()
		{
			var result = false;

			// The ads service holds this flag. Clearing it here applies each reward once: every
			// button becomes selectable and unlocked.
			if (_adsService.RewardedVideoToken)
			{
				_adsService.RewardedVideoToken = false;

				if (Options != null)
				{
					foreach (var optionControl in Options)
					{
						foreach (var optionButton in ((OptionControl)optionControl).OptionButtons)
						{
							optionButton.OptionButtonStatus = EOptionButtonStatus.CanBeSelected;
							optionButton.IsLockVisible = false;
						}
					}
				}

				// Not awaited, so the method returns true before the alert closes.
				_pageDialogService.DisplayAlertAsync(AppResources.VideoRewardedTitle, AppResources.VideoRewardedBody, AppResources.OK);

				result = true;
			}

			return result;
		}

		private async void OnImagePathSelected()
		{
			if (_selectImageSourcePopupPageViewModel != null)
			{
				ImagePath = _selectImageSourcePopupPageViewModel.ImagePath;

				if (ImagePath != null)
				{
					/* Ads */
					if (Device.RuntimePlatform == Device.Android)
					{
						_adsService.ShowAd();

					}

					// The bytes are copied before the popup reference is dropped on the next line.
					_imageByteArray = _selectImageSourcePopupPageViewModel.ImageByteArray;

					_selectImageSourcePopupPageViewModel = null;

					// Options load only when an image came back; a null ImagePath leaves the popup
					// reference set.
					await GetOptionsAsync();
				}
			}
		}
		#endregion
	}
}
