/*
 * Plays a sound named by a string, returning a task that callers can await.
 */
using System.Threading.Tasks;


namespace GALNOREL.Interfaces
{
    public interface IAudioService
    {
        Task PlayAudioAsync(string sound);
    }
}
