/*
 * Shows a cancellable loading popup while calling a web service, either to fetch a list of options
 * for an image or to turn an image into a video. Each public method builds a new LoadingPopupPage
 * and gives its view model a title, a body, a cancellation source and an expected duration. It
 * then starts the view model, pushes the popup, makes the REST calls, and removes the popup in a
 * finally block. Host-unreachable and connection failures become alert dialogs, cancellation ends
 * quietly, and in those cases the result is null. The video path asks for the current wait time,
 * posts the image to get an id, then posts that id until a non-empty video arrives.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Serialization;
using Newtonsoft.Json;
using Prism.Services;
using Rg.Plugins.Popup.Services;
using GALNOREL.Exceptions;
using GALNOREL.Extensions;
using GALNOREL.Interfaces;
using GALNOREL.ModelViewModels;
using GALNOREL.Models;
using GALNOREL.Resources;
using GALNOREL.ViewModels;
using GALNOREL.Views;

namespace GALNOREL.Services
{
    public class LoadingService : ILoadingService
    {
        private readonly IRestService _restService;
        private readonly IVideosService _videosService;
        private readonly IPageDialogService _pageDialogService;

        /// <summary>
        /// Only GetOptionsAsync stores its source here; GetVideoAsync keeps its own source in a
        /// local variable.
        /// </summary>
        private CancellationTokenSource _cancellationTokenSource;
        /// <summary>
        /// Replaced at the start of each public method and read again in that method's finally
        /// block to remove the popup.
        /// </summary>
        private LoadingPopupPage _loadingPopupPage;
        private LoadingPopupPageViewModel _viewModel;

        public LoadingService(IRestService restService, IVideosService videosService, IPageDialogService pageDialogService)
        {
            // Injections
            _restService = restService;
            _videosService = videosService;
            _pageDialogService = pageDialogService;
        }

        /// <summary>
        /// Returns the deserialized option list, or null when the service returns no stream or the
        /// call fails or is cancelled.
        /// </summary>
        public async Task<List<Option>> GetOptionsAsync(byte[] imageByteArray)
        {
            List<Option> options = null;

            // Initialize parameters
            _cancellationTokenSource = new CancellationTokenSource();
            _loadingPopupPage = new LoadingPopupPage();
            // The `as` cast yields null if the page's BindingContext is another type, and the next
            // line would then throw.
            _viewModel = _loadingPopupPage.BindingContext as LoadingPopupPageViewModel;
            _viewModel.LoadingTitle = AppResources.LoadingOptionsTitle;
            _viewModel.LoadingBody = AppResources.LoadingOptionsBody;
            // The popup holds the same source, so cancelling from the popup ends the request with
            // an OperationCanceledException, which is swallowed below.
            _viewModel.CancellationTokenSource = _cancellationTokenSource;
            _viewModel.SecondsExpectedToFinish = ConfigurationManager.AppSettings.SecondsExpectedGetOptions;
            _viewModel.StartProcess();

            // Displays the page
            await PopupNavigation.PushAsync(_loadingPopupPage);

            try
            {
                // Gets the options from the web service
                using (Stream stream = await _restService.JSonPostCall(
                    ConfigurationManager.AppSettings.WebServiceProtocol,
                    ConfigurationManager.AppSettings.WebServiceHost,
                    ConfigurationManager.AppSettings.WebServicePort,
                    ConfigurationManager.AppSettings.WebServiceRelativeUrl + ConfigurationManager.AppSettings.WebServiceGetOptions,
                    new MemoryStream(imageByteArray), _cancellationTokenSource.Token, null, true))
                {
                    // A null stream leaves options null without showing any dialog.
                    if (stream != null)
                    {
                        // Progress is set to complete before the body is read and parsed.
                        _viewModel.Progress = 100;
                        using (StreamReader reader = new StreamReader(stream))
                        {
                            // Load options from the stream
                            options = JsonConvert.DeserializeObject<List<Option>>(reader.ReadToEnd());
                        }
                    }
                }
            }
            catch (HostNotReachableException)
            {
                // Display host not reachable
                await DisplayHostNotReachable();
            }
            catch (InternetConnectionException)
            {
                // Display check internet connection
                await DisplayCheckInternetConnection();
            }
            catch (OperationCanceledException) { }
            finally
            {
                // Close the page, whatever the call threw
                await PopupNavigation.RemovePageAsync(_loadingPopupPage);
            }

            // Return options from the web service
            return options;
        }

        /// <summary>
        /// Creates a video on the server, polls until it is ready, and stores it through the videos
        /// service together with the original image.
        /// </summary>
        public async Task<VideoViewModel> GetVideoAsync(string programName, byte[] imageByteArray, Dictionary<string, string> extraParameters)
        {
            VideoViewModel videoViewModel = null; 

            // Initialize parameters
            var cancellationTokenSource = new CancellationTokenSource();
            _loadingPopupPage = new LoadingPopupPage();
            _viewModel = _loadingPopupPage.BindingContext as LoadingPopupPageViewModel;
            _viewModel.LoadingTitle = AppResources.GeneratingVideoTitle;
            _viewModel.LoadingBody = AppResources.GeneratingVideoBody;
            _viewModel.CancellationTokenSource = cancellationTokenSource;
            // Get the seconds expected to get a video
            _viewModel.SecondsExpectedToFinish = await GetSecondsExpectedToGetVideo(cancellationTokenSource);
            _viewModel.StartProcess(); 

            // Displays the page
            await PopupNavigation.PushAsync(_loadingPopupPage);

            try
            {
                using (Stream streamCreateVideo = await _restService.JSonPostCall(
                    ConfigurationManager.AppSettings.WebServiceProtocol,
                    ConfigurationManager.AppSettings.WebServiceHost,
                    ConfigurationManager.AppSettings.WebServicePort,
                    ConfigurationManager.AppSettings.WebServiceRelativeUrl + ConfigurationManager.AppSettings.WebServiceCreateVideo,
                    new MemoryStream(imageByteArray), cancellationTokenSource.Token, extraParameters, true))
                {
                    if (streamCreateVideo != null)
                    {
                        string id;
                        using (StreamReader reader = new StreamReader(streamCreateVideo))
                        {
                            // The whole response body is kept as the id and sent back unchanged in
                            // every poll.
                            id = reader.ReadToEnd();
                        }

                        // Delay to just create the video
                        await Task.Delay(ConfigurationManager.AppSettings.DelayTimeBetweenCreationAndGetVideo, cancellationTokenSource.Token);

                        var repeat = true;
                        // There is no attempt limit, so if the server never returns data, only
                        // cancellation ends the loop.
                        while (repeat && !cancellationTokenSource.IsCancellationRequested)
                        {
                            // Each pass builds a fresh stream so every poll request carries the id
                            // from its start.
                            using (MemoryStream idStream = new MemoryStream())
                            {
                                using (StreamWriter streamWriter = new StreamWriter(idStream))
                                {
                                    streamWriter.Write(id);
                                    streamWriter.Flush();
                                    // Rewinding is required; after writing, the position is at the
                                    // end and the request would send an empty body.
                                    idStream.Position = 0;

                                    using (Stream streamGetVideo = await _restService.JSonPostCall(
                                        ConfigurationManager.AppSettings.WebServiceProtocol,
                                        ConfigurationManager.AppSettings.WebServiceHost,
                                        ConfigurationManager.AppSettings.WebServicePort,
                                        ConfigurationManager.AppSettings.WebServiceRelativeUrl + ConfigurationManager.AppSettings.WebServiceGetVideo,
                                        idStream, cancellationTokenSource.Token, null, true))
                                    {
                                        // An empty response means the video is not ready yet; only
                                        // a stream with data ends polling.
                                        if (streamGetVideo != null && streamGetVideo.Length > 0)
                                        {
                                            _viewModel.Progress = 100;
                                            repeat = false;

                                            // The video bytes and the original image bytes are
                                            // handed on together; repeat is already false, so the
                                            // loop ends after this.
                                            videoViewModel = await _videosService.CreateVideoAsync(programName, streamGetVideo.ToArray(), imageByteArray);
                                        }
                                        else
                                        {
                                            // Delay to create another video and get information about it
                                            await Task.Delay(ConfigurationManager.AppSettings.DelayTimeBetweenGetVideos, cancellationTokenSource.Token);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (HostNotReachableException)
            {
                // Display host not reachable
                await DisplayHostNotReachable();
            }
            catch (InternetConnectionException)
            {
                // Display check internet connection
                await DisplayCheckInternetConnection();
            }
            catch (OperationCanceledException) { }
            finally
            {
                // Close the page, whatever the call threw
                await PopupNavigation.RemovePageAsync(_loadingPopupPage);
            }

            // Return videoModelView from the web service
            return videoViewModel;
        }

        /// <summary>
        /// Shown when the REST call reports an InternetConnectionException.
        /// </summary>
        private async Task DisplayCheckInternetConnection()
        {
            await _pageDialogService.DisplayAlertAsync(AppResources.InternetConnectionTitle, AppResources.InternetConnectionBody, AppResources.OK);
        }

        /// <summary>
        /// Shown when the REST call reports a HostNotReachableException.
        /// </summary>
        private async Task DisplayHostNotReachable()
        {
            await _pageDialogService.DisplayAlertAsync(AppResources.HostNotReachableTitle, AppResources.HostNotReachableBody, AppResources.OK);
        }

        /// <summary>
        /// Asks the service for its current wait time and converts it to seconds, falling back to
        /// the configured SecondsExpectedGetVideo on any failure.
        /// </summary>
        private async Task<int> GetSecondsExpectedToGetVideo(CancellationTokenSource cancellationTokenSource)
        {
            int seconds = ConfigurationManager.AppSettings.SecondsExpectedGetVideo;

            try
            {
                // The request body is empty; this endpoint needs no input.
                using (MemoryStream currentWaitTimeStream = new MemoryStream())
                {
                    using (Stream stream = await _restService.JSonPostCall(
                        ConfigurationManager.AppSettings.WebServiceProtocol,
                        ConfigurationManager.AppSettings.WebServiceHost,
                        ConfigurationManager.AppSettings.WebServicePort,
                        ConfigurationManager.AppSettings.WebServiceRelativeUrl + ConfigurationManager.AppSettings.WebServiceCurrentWaitTime,
                        currentWaitTimeStream, cancellationTokenSource.Token, null, true))
                    {
                        // A null or empty response keeps the configured default.
                        if (stream != null && stream.Length > 0)
                        {
                            using (StreamReader reader = new StreamReader(stream))
                            {
                                // The service value is in milliseconds, and integer division drops
                                // the remainder, e.g. 45500 becomes 45.
                                seconds = JsonConvert.DeserializeObject<int>(reader.ReadToEnd()) / 1000;
                            }
                        }
                    }
                }
            }
            catch (Exception){ }

            return seconds;
        }
    }
}
