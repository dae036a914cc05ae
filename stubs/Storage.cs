// Stand-in for Windows storage: files and folders are looked up on this machine, with `\` read as
// the folder separator, so that a Windows path such as I:\a\b.mp4 names I:/a/b.mp4 under the
// working folder.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage
{
    public interface IStorageItem
    {
        string Path { get; }
    }

    public sealed class StorageFile : IStorageItem
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public static async Task<StorageFile> GetFileFromPathAsync(string path)
        {
            return new StorageFile(StorageFolder.Find(StorageFolder.CheckLength(path), File.Exists));
        }
    }

    public sealed class StorageFolder
    {
        readonly string path;

        StorageFolder(string path)
        {
            this.path = path;
        }

        public static async Task<StorageFolder> GetFolderFromPathAsync(string path)
        {
            return new StorageFolder(Find(CheckLength(path), Directory.Exists));
        }

        public async Task<StorageFile> GetFileAsync(string name)
        {
            return new StorageFile(Find(Path.Combine(path, name), File.Exists));
        }

        // Without long-path support Windows refuses a path of MAX_PATH (260) characters or more.
        internal static string CheckLength(string path)
        {
            if (path.Length >= 260)
                throw new PathTooLongException("The path has 260 characters or more: " + path);
            return path;
        }

        internal static string Find(string path, Func<string, bool> exists)
        {
            string local = Path.GetFullPath(path.Replace('\\', '/'));
            if (!exists(local))
                throw new FileNotFoundException("Not found: " + path, path);
            return local;
        }
    }
}
