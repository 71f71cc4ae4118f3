/*
 * Video operations: list all videos, create one from title, video and thumbnail bytes, delete one
 * while returning a bool, and play or share one.
 */
using GALNOREL.ModelViewModels;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace GALNOREL.Interfaces
{
    public interface IVideosService
    {
        Task<IList<VideoViewModel>> GetVideosAsync();
        Task<VideoViewModel> CreateVideoAsync(string title, byte[] videoArray, byte[] thumbnailArray);
        Task<bool> DeleteVideoAsync(VideoViewModel video);
        Task PlayVideoAsync(VideoViewModel video);
        Task ShareVideoAsync(VideoViewModel video);
    }
}
