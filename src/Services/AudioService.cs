/*
 * Plays a named sound through the platform's IExternalAudioService, resolved via DependencyService
 * and run on a thread-pool task so callers can await it.
 */
using System;
using System.Threading.Tasks;
using GALNOREL.Interfaces;
using Xamarin.Forms;

namespace GALNOREL.Services
{
    public class AudioService : IAudioService
    {
        public AudioService()
        {
        }

        public async Task PlayAudioAsync(string sound)
        {
            await Task.Run(() =>
            {
                DependencyService.Get<IExternalAudioService>().PlayAudio(sound);
            });
        }
    }
}
