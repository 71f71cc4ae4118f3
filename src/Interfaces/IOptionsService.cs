/*
 * Exposes the shared videos view model and asynchronously adds a count of shared videos, one by
 * default.
 */
using GALNOREL.ModelViewModels;
using System.Threading.Tasks;

namespace GALNOREL.Interfaces
{
    public interface IOptionsService
    {
        SharedVideosViewModel SharedVideosViewModel { get; }
        Task AddSharedVideoAsync(int numSharedVideosMore = 1);
    }
}
