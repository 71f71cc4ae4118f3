/*
 * Sends HTTP requests through one HttpClient that has a timeout, a language header and Expect:
 * 100-continue set. JSonPostCall builds the URL, reads the body once, and puts the token, salt and
 * any extra parameters on the content headers. It retries the post until one completes, the
 * retries run out or cancellation is requested. If no post completed, connectivity and
 * reachability checks choose which exception to throw. A completed post yields the response stream
 * on success and HostNotReachableException otherwise.
 */
using Plugin.Connectivity;
using GALNOREL.Exceptions;
using GALNOREL.Extensions;
using GALNOREL.Interfaces;
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace GALNOREL.Services
{
    public class RestService : IRestService
    {
        private readonly ITokenService _tokenService;
        private HttpClient _client;

        public RestService(ITokenService tokenService)
        {
            _tokenService = tokenService;
            _client = new HttpClient();
            _client.Timeout = TimeSpan.FromSeconds(ConfigurationManager.AppSettings.RestServiceTimeOut);
            _client.DefaultRequestHeaders.Add(ConfigurationManager.AppSettings.RestServiceLanguageHeader, ConfigurationManager.AppSettings.CurrentCulture);
            _client.DefaultRequestHeaders.ExpectContinue = true;
        }

        public async Task JSonGetCall(string url)
        {
            var uri = new Uri(url);
            var response = await _client.GetAsync(uri);
            if (response.IsSuccessStatusCode)
            {
                var content = await response.Content.ReadAsStringAsync();
            }
        }
        
        public async Task<Stream> JSonPostCall(string protocol, string host, int port, string relativeUrl, Stream stream, CancellationToken cancellationToken, Dictionary<string, string> extraParameters = null, bool showMessages = true)
        {
            Stream retStream = null;
            var url = protocol + host + ":" + port + relativeUrl;
            var uri = new Uri(url);
            // Read once: a post may read or dispose its content, so each try posts its own.
            var body = stream.ToArray();
            // GetToken returns the token and fills the salt through its out parameter; both are
            // sent as content headers.
            var token = _tokenService.GetToken(out string salt);
            HttpResponseMessage response = null;
            bool finish = false;
            // Counts attempts: a setting of 3 allows at most three posts, while 0 or less allows
            // none and goes straight to the checks after the loop.
            int retry = ConfigurationManager.AppSettings.RestServiceRetries;
            while (!finish && retry > 0 && !cancellationToken.IsCancellationRequested)
            {
                try
                {
                    // Each pass builds new content because HttpClient may dispose the content of a
                    // post that has finished or failed.
                    var content = new ByteArrayContent(body);
                    content.Headers.Add(ConfigurationManager.AppSettings.TokenHeader, token);
                    content.Headers.Add(ConfigurationManager.AppSettings.SaltHeader, salt);
                    if (extraParameters != null)
                    {
                        foreach (var item in extraParameters)
                        {
                            content.Headers.Add(item.Key, item.Value);
                        }
                    }
                    response = await _client.PostAsync(uri, content, cancellationToken);
                    // Any response ends the loop, including one with an error status; only a
                    // thrown exception leads to another try.
                    finish = true;
                }
                catch (Exception)
                {
                    // The pause honours the token, so a cancellation during it throws out of the
                    // method instead of retrying.
                    await Task.Delay(ConfigurationManager.AppSettings.DelayTimeBetweenPost, cancellationToken);
                }
                retry--;
            }

            if (!finish)
            {
                // Is connection available?
                if (!CrossConnectivity.Current.IsConnected)
                {
                    throw new InternetConnectionException();
                }
                // Waits up to 5000 ms for the host and port to answer.
                if (!await CrossConnectivity.Current.IsRemoteReachable(host, port, 5000))
                {
                    throw new HostNotReachableException();
                }
                if (!cancellationToken.IsCancellationRequested)
                {
                    throw new InternetConnectionException();
                }
            }

            // The response is still null when no post completed and none of the checks above
            // threw, and in that case null is returned.
            if (response != null)
            {
                if (response.IsSuccessStatusCode)
                {
                    retStream = await response.Content.ReadAsStreamAsync();
                }
                else
                {
                    throw new HostNotReachableException();
                }
            }

            return retStream;
        }
    }
}
