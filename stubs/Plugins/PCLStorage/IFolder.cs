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
        /// <summary>Throws DirectoryNotFoundException when the folder is missing.</summary>
        Task<IFolder> GetFolderAsync(string name);
        Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
        /// <summary>Deletes the folder and all it holds.</summary>
        Task DeleteAsync();
    }
}
