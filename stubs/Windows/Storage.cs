// Stand-in for the UWP platform's app storage (Windows.Storage): real files in the user's local application data folder, subfolder EyesAndEars.UWP.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Windows.Storage
{
    public enum CreationCollisionOption
    {
        ReplaceExisting
    }

    public sealed class ApplicationData
    {
        public static ApplicationData Current { get; } = new ApplicationData();

        /// <summary>
        /// The platform gives the app package's own folder. Here .NET on Linux takes
        /// LocalApplicationData from XDG_DATA_HOME, which the tests point at temporary directories.
        /// </summary>
        public StorageFolder LocalFolder => new StorageFolder(Directory.CreateDirectory(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "EyesAndEars.UWP")).FullName);
    }

    public sealed class StorageFolder
    {
        private readonly string _path;

        internal StorageFolder(string path)
        {
            _path = path;
        }

        public Task<StorageFile> CreateFileAsync(string name, CreationCollisionOption option)
        {
            string path = Path.Combine(_path, name);
            File.WriteAllBytes(path, Array.Empty<byte>());
            return Task.FromResult(new StorageFile(path));
        }

        public Task<StorageFile> GetFileAsync(string name)
        {
            string path = Path.Combine(_path, name);
            if (!File.Exists(path))
                throw new FileNotFoundException($"{name} is not in {_path}", path);
            return Task.FromResult(new StorageFile(path));
        }
    }

    public sealed class StorageFile
    {
        internal StorageFile(string path)
        {
            Path = path;
        }

        internal string Path { get; }
    }

    public static class FileIO
    {
        public static Task WriteTextAsync(StorageFile file, string contents)
        {
            return File.WriteAllTextAsync(file.Path, contents);
        }

        public static Task<string> ReadTextAsync(StorageFile file)
        {
            return File.ReadAllTextAsync(file.Path);
        }
    }
}
