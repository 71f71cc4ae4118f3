/*
 * Saves a video buffer and returns its path, plays a file by path, shares a buffer, and checks
 * whether VLC is installed.
 */
namespace GALNOREL.Interfaces
{
    public interface IExternalVideosService
    {
        bool IsVLCInstalled();
        string SaveExternalVideo(byte[] videoBuffer);
        void PlayExternalVideo(string filePath, bool useDefaultVideoPlayer = false);
        void ShareVideo(byte[] videoBuffer);
    }
}
