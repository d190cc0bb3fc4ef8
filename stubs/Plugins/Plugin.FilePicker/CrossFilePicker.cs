// Stand-in for Plugin.FilePicker: picking a file asks the host for its path and reads it.
using System.IO;
using System.Threading.Tasks;
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms.Internals;

namespace Plugin.FilePicker
{
    public static class CrossFilePicker
    {
        public static IFilePicker Current { get; } = new FilePickerImplementation();
    }

    class FilePickerImplementation : IFilePicker
    {
        // null when the user cancels (no answer, or not an existing file)
        public async Task<FileData> PickFile()
        {
            string path = await HostBridge.Ask("file path");
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path.Trim()))
            {
                return null;
            }
            path = path.Trim();
            return new FileData(Path.GetFileName(path), File.ReadAllBytes(path));
        }
    }
}

namespace Plugin.FilePicker.Abstractions
{
    public interface IFilePicker
    {
        Task<FileData> PickFile();
    }

    public class FileData : System.IDisposable
    {
        readonly byte[] _data;

        public FileData(string fileName, byte[] data)
        {
            FileName = fileName;
            _data = data;
        }

        public string FileName { get; }

        public Stream GetStream()
        {
            return new MemoryStream(_data, false);
        }

        public void Dispose()
        {
        }
    }
}
