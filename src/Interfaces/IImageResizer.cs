/*
 * Resizes image bytes asynchronously to a new size; note that height comes before width in the
 * arguments.
 */
using GALNOREL.Enums;
using System.Threading.Tasks;

namespace GALNOREL.Interfaces
{
    public interface IImageResizer
    {
        Task<byte[]> ResizeImageAsync(byte[] originalImage, int newHeight, int newWidth, EImageFormat imageFormat);
    }
}
