/*
 * Makes JSON calls: a GET by url, and a cancellable POST that sends a stream to a protocol, host,
 * port and relative url and returns the reply stream.
 */
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

namespace GALNOREL.Interfaces
{
    public interface IRestService
    {
        Task JSonGetCall(string url);

        Task<Stream> JSonPostCall(string protocol, string host, int port, string relativeUrl, Stream stream, 
            CancellationToken cancellationToken, Dictionary<string, string> extraParameters = null, bool showMessages = true);
    }
}
