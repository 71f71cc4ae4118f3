// Stand-in for PCLStorage's file of the local file system.
using System.IO;
using System.Threading.Tasks;

namespace PCLStorage
{
    /// <summary>
    /// A file of the local file system, through System.IO.
    /// </summary>
    internal class LocalFile : IFile
    {
        public LocalFile(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileName(path);
        }

        public string Name { get; }
        public string Path { get; }

        public Task<Stream> OpenAsync(FileAccess fileAccess)
        {
            Stream stream;
            if (fileAccess == FileAccess.Read)
            {
                stream = new FileStream(Path, FileMode.Open, System.IO.FileAccess.Read, FileShare.Read);
            }
            else
            {
                stream = new FileStream(Path, FileMode.OpenOrCreate, System.IO.FileAccess.ReadWrite, FileShare.None);
            }
            return Task.FromResult(stream);
        }

        public Task DeleteAsync()
        {
            File.Delete(Path);
            return Task.CompletedTask;
        }
    }
}
