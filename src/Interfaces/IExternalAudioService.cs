/*
 * Plays audio given as a string named audBuffer; returns nothing to await.
 */
namespace GALNOREL.Interfaces
{
    public interface IExternalAudioService
    {
        void PlayAudio(string audBuffer);
    }
}
