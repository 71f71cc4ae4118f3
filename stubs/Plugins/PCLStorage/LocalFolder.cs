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
                throw new FileNotFoundException("File not found.", path);
            }
            return Task.FromResult<IFile>(new LocalFile(path));
        }

        public Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
        {
            var path = GetPathToCreate(desiredName, option);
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

        public Task<IFolder> GetFolderAsync(string name)
        {
            var path = System.IO.Path.Combine(Path, name);
            if (!Directory.Exists(path))
            {
                throw new DirectoryNotFoundException("Folder not found: " + path);
            }
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option)
        {
            var path = GetPathToCreate(desiredName, option);
            if (option == CreationCollisionOption.ReplaceExisting && Directory.Exists(path))
            {
                Directory.Delete(path, true);
            }
            Directory.CreateDirectory(path);
            return Task.FromResult<IFolder>(new LocalFolder(path));
        }

        public Task DeleteAsync()
        {
            Directory.Delete(Path, true);
            return Task.CompletedTask;
        }

        /// <summary>
        /// The path for a new file or folder, after the collision option: FailIfExists throws
        /// when the name is taken, GenerateUniqueName numbers it.
        /// </summary>
        private string GetPathToCreate(string desiredName, CreationCollisionOption option)
        {
            var path = System.IO.Path.Combine(Path, desiredName);
            if (!Exists(path))
            {
                return path;
            }

            if (option == CreationCollisionOption.FailIfExists)
            {
                throw new IOException("It exists already: " + path);
            }

            if (option == CreationCollisionOption.GenerateUniqueName)
            {
                var name = System.IO.Path.GetFileNameWithoutExtension(desiredName);
                var extension = System.IO.Path.GetExtension(desiredName);
                for (int number = 2; Exists(path); number++)
                {
                    path = System.IO.Path.Combine(Path, name + " (" + number + ")" + extension);
                }
            }
            return path;
        }

        private static bool Exists(string path)
        {
            return File.Exists(path) || Directory.Exists(path);
        }
    }
}
