/*
 * Holds the state and actions of a page that lists videos. The constructor takes its services,
 * builds the commands, then starts loading the list on a background task, which fills it on the UI
 * thread and switches LoadingVideos on and off around the fetch. Play and delete call the video
 * service directly. New video, and sharing on platforms other than Android, publish a
 * NavigateToPageEvent. Sharing on Android shows an ad and a confirmation dialog instead. Pages
 * navigating back here can pass an added video to insert or a video to share, and each completed
 * share is counted through the options service.
 */
using System.Threading.Tasks;
using Xamarin.Forms;
using Prism.Commands;
using Prism.Events;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using GALNOREL.Enums;
using GALNOREL.Events;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using GALNOREL.Resources;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace GALNOREL.ViewModels
{
  public class MainPageViewModel : BindableBase, INavigationAware
  {
    #region services
    readonly IEventAggregator _eventAggregator;
    readonly IPageDialogService _pageDialogService;
    readonly IOptionsService _optionsService;
    readonly IVideosService _videosService;
    readonly IAdsService _adsService;
    readonly ISettingsService _settingsService;
    #endregion

    ObservableCollection<VideoViewModel> _videoList;
    public ObservableCollection<VideoViewModel> VideoList
    {
      get { return _videoList; }
      set { SetProperty(ref _videoList, value); }
    }
    public SharedVideosViewModel SharedVideosViewModel { get; }

    public MainPageViewModel(
      IEventAggregator eventAggregator,
      IPageDialogService pageDialogService,
      IOptionsService optionsService,
      IVideosService videosService,
      IAdsService adsService,
      ISettingsService settingsService)
    {
      _eventAggregator = eventAggregator;
      _pageDialogService = pageDialogService;
      _optionsService = optionsService;
      _videosService = videosService;
      _adsService = adsService;
      _settingsService = settingsService;

      SharedVideosViewModel = _optionsService.SharedVideosViewModel;
      SettingsViewModel settingsViewModel = _settingsService.SettingsViewModel;

      InitializeCommands();
      FillVideoList();
    }

    #region INavigationAware
    public void OnNavigatedFrom(NavigationParameters parameters)
    {
    }

    public void OnNavigatingTo(NavigationParameters parameters)
    {
    }

    /// <summary>
    /// Only a parameter set with more than one entry is handled, and only its first entry is read.
    /// For example, a first key equal to the Add name with a VideoViewModel value puts that video
    /// at index 0, so it appears at the top of the list. A set with one entry is ignored.
    /// </summary>
    public async void OnNavigatedTo(NavigationParameters parameters)
    {
      if(parameters.Count() > 1)
      {
        if(parameters.First().Key == EVideoAction.Add.ToString())
        {
          // The cast expects the first value to be a VideoViewModel; any other type throws
          // InvalidCastException.
          VideoList.Insert(0, (VideoViewModel)parameters.First().Value);
        }
        else if(parameters.First().Key == EVideoAction.Share.ToString())
        {
          await DoShareVideo((VideoViewModel)parameters.First().Value);
        }
      }
    }
    #endregion
    #region Commands
    public DelegateCommand HelpPointsCommand { get; protected set; }
    public DelegateCommand NewVideoCommand { get; protected set; }
    public DelegateCommand<VideoViewModel> PlayCommand { get; protected set; }
    public DelegateCommand<VideoViewModel> ShareCommand { get; protected set; }
    public DelegateCommand<VideoViewModel> DeleteCommand { get; protected set; }
    void InitializeCommands()
    {
      // The lambda lets an awaitable method back a DelegateCommand, which takes a plain Action.
      HelpPointsCommand = new DelegateCommand(async () => await ShowHelpPoints());
      NewVideoCommand = new DelegateCommand(NewVideo);
      PlayCommand = new DelegateCommand<VideoViewModel>(PlayVideo);
      ShareCommand = new DelegateCommand<VideoViewModel>(ShareVideo);
      DeleteCommand = new DelegateCommand<VideoViewModel>(DeleteVideo);
    }
    #endregion

    void FillVideoList()
    {
      // Not awaited, so the constructor returns before any videos are loaded.
      Task.Run(async () => await FillVideoListAsync());
    }
    async Task FillVideoListAsync()
    {
      // Posted before the fetch starts, and the adding below is posted after it ends. Both run on
      // the UI thread in the order they were posted, so the new empty collection exists before
      // videos are added to it.
      Device.BeginInvokeOnMainThread(ClearVideoList);
      IList<VideoViewModel> videos = await _videosService.GetVideosAsync();
      Device.BeginInvokeOnMainThread(() =>
      {
        foreach(VideoViewModel video in videos)
        {
          VideoList.Add(video);
        }

        // Reset only once every fetched video has been added.
        LoadingVideos = false;
      });
    }

    async Task ShowHelpPoints()
    {
      await _pageDialogService.DisplayAlertAsync(
        AppResources.HelpPointsTitle,
        AppResources.HelpPointsBody,
        AppResources.OK);
    }

    void NewVideo()
    {
      _eventAggregator.GetEvent<NavigateToPageEvent>().Publish(new NavigateToPageEventArgs
      {
        PageName = "NewVideoPage"
      });
    }

    async void PlayVideo(VideoViewModel video)
    {
      // Cleared before playback is awaited, so the new marker disappears as soon as the video is
      // started.
      video.IsNew = false;
      await _videosService.PlayVideoAsync(video);
    }

    async void ShareVideo(VideoViewModel video)
    {
      // Android asks for confirmation here. Other platforms hand the video to SharingPage under
      // the same Share key that OnNavigatedTo checks for.
      if(Device.RuntimePlatform == Device.Android)
      {
        _adsService.ShowAd();

        string body = string.Format(AppResources.ShareVideoBody, video.Title);
        bool ok = await _pageDialogService.DisplayAlertAsync(
          AppResources.ShareVideoTitle, 
          body, 
          AppResources.OK, 
          AppResources.Cancel);
        if(ok)
        {
          await DoShareVideo(video);
        }
      }
      else
      {
        NavigationParameters parameters = new NavigationParameters();
        parameters.Add(EVideoAction.Share.ToString(), video);

        _eventAggregator.GetEvent<NavigateToPageEvent>().Publish(new NavigateToPageEventArgs
        {
          PageName = "SharingPage",
          NavigationParameters = parameters
        });
      }
    }

    async Task DoShareVideo(VideoViewModel video)
    {
      await _videosService.ShareVideoAsync(video);
      // Counts one share, and only after ShareVideoAsync has completed without throwing.
      await _optionsService.AddSharedVideoAsync(1);
    }

    async void DeleteVideo(VideoViewModel video)
    {
      string body = string.Format(AppResources.DeleteVideoBody, 
        video.Title);
      bool ok = await _pageDialogService.DisplayAlertAsync(
        AppResources.DeleteVideoTitle, 
        body, 
        AppResources.OK, 
        AppResources.Cancel);
      if(ok)
      {
        // The result of the service call reuses ok. The video leaves the list only if the service
        // reports that it was deleted.
        ok = await _videosService.DeleteVideoAsync(video);
        if(ok)
        {
          VideoList.Remove(video);
        }
      }
    }

    void ClearVideoList()
    {
      LoadingVideos = true;
      // Assigning a new collection instead of clearing the old one goes through SetProperty, so
      // bindings are told about the new instance.
      VideoList = new ObservableCollection<VideoViewModel>();
    }

    /// <summary>
    /// True from ClearVideoList until the fetched videos have been added.
    /// </summary>
    bool _loadingVideos;
    public bool LoadingVideos
    {
      get { return _loadingVideos; }
      set { SetProperty(ref _loadingVideos, value); }
    }
  }
}
