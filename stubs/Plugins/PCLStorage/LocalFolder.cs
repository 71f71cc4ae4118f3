// Stand-in for PCLStorage's folder of the local file system.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// A folder of the local file system, through System.IO.
    /// </summary>
    internal class LocalFolder : IFolder
    {
        public LocalFolder(string path)
        {
            // Without a trailing separator, the last part of the path is the folder's name.
            var trimmed = path.TrimEnd(System.IO.Path.DirectorySeparatorChar, System.IO.Path.AltDirectorySeparatorChar);
            Path = trimmed.Length > 0 ? trimmed : path;
            Name = System.IO.Path.GetFileName(Path);
        }

        public string Name { get; }
        public string Path { get; }

        public Task<ExistenceCheckResult> CheckExistsAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            var result = ExistenceCheckResult.NotFound;
            if (File.Exists(path))
            {
                result = ExistenceCheckResult.FileExists;
            }
            else if (Directory.Exists(path))
            {
                result = ExistenceCheckResult.FolderExists;
            }
            return Task.FromResult(result);
        }

        public Task<IFile> GetFileAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            if (!File.Exists(path))
            {
                // This stub throws at the call itself, before any Task exists. PCLStorage's async
                // GetFileAsync puts the FileNotFoundException into the returned task instead, so
                // only an await or other observation of that task raises it there.
                throw new FileNotFoundException("File not found.", path);
            }
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.OpenIfExists)
            {
                File.Open(path, FileMode.OpenOrCreate).Dispose();
            }
            else
            {
                File.Open(path, FileMode.Create).Dispose();
            }
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<IList<IFile>> GetFilesAsync()
        {
            IList<IFile> files = Directory.GetFiles(Path).Select(f => (IFile)new LocalFile(f)).ToList();
            return Task.FromResult(files);
        }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }
    }
}
