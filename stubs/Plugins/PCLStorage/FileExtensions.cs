// Stand-in for PCLStorage's text helper on IFile.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    public static class FileExtensions
    {
        /// <summary>
        /// The whole file as text (UTF-8 unless it starts with another byte order mark).
        /// </summary>
        public static async Task<string> ReadAllTextAsync(this IFile file)
        {
            using (var stream = await file.OpenAsync(FileAccess.Read))
            using (var reader = new StreamReader(stream))
            {
                return await reader.ReadToEndAsync();
            }
        }

    }
}
