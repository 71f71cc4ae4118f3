// Stand-in for PCLStorage's IFile.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// A file of the file system.
    /// </summary>
    public interface IFile
    {
        string Name { get; }
        string Path { get; }

        /// <summary>
        /// Read opens an existing file for reading; ReadAndWrite opens it, or creates it, for
        /// reading and writing.
        /// </summary>
        Task<Stream> OpenAsync(FileAccess fileAccess);
        Task DeleteAsync();
    }
}
