/*
 * GetOptionsAsync maps image bytes to a list of options; GetVideoAsync sends a program name, the
 * image bytes and extra string pairs, and returns a video view model.
 */
using Newtonsoft.Json.Linq;
using GALNOREL.ModelViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALNOREL.Interfaces
{
    public interface ILoadingService
    {
        Task<List<Models.Option>> GetOptionsAsync(byte[] imageByteArray);
        Task<VideoViewModel> GetVideoAsync(string programName, byte[] imageByteArray, Dictionary<string, string> extraParameters);
    }
}
