// Stand-in for PCLStorage's IFolder.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// A folder of the file system.
    /// </summary>
    public interface IFolder
    {
        string Name { get; }
        string Path { get; }

        Task<ExistenceCheckResult> CheckExistsAsync(string name);
        /// <summary>Throws FileNotFoundException when the file is missing.</summary>
        Task<IFile> GetFileAsync(string name);
        Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
        Task<IList<IFile>> GetFilesAsync();
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
    }
}
