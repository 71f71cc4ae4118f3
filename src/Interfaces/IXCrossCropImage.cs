/*
 * Crops the image at a file path and returns the result as bytes.
 */
using System.Threading.Tasks;

namespace GALNOREL.Interfaces
{
    public interface IXCrossCropImage
    {
        Task<byte[]> CropImageFromOriginalToBytes(string filePath);
    }
}
