using System.IO;

namespace GALNOREL.Extensions
{
    public static class StreamExtensions
    {
        /// <summary>
        /// Reads the stream from its current position to its end into a new array.
        /// </summary>
        public static byte[] ToArray(this Stream stream)
        {
            using (var memoryStream = new MemoryStream())
            {
                stream.CopyTo(memoryStream);
                return memoryStream.ToArray();
            }
        }
    }
}
