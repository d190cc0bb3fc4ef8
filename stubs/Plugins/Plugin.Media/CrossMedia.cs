// Stand-in for Plugin.Media: taking or picking a photo asks the host for the path of an image file.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;
using Xamarin.Forms.Internals;

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static IMedia Current { get; } = new MediaImplementation();
    }

    class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            return AskForPhoto();
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options)
        {
            return AskForPhoto();
        }

        // null when the user cancels (no answer, or not an existing file)
        static async Task<MediaFile> AskForPhoto()
        {
            string path = await HostBridge.Ask("photo file path");
            if (string.IsNullOrWhiteSpace(path) || !File.Exists(path.Trim()))
            {
                return null;
            }
            return new MediaFile(Path.GetFullPath(path.Trim()));
        }
    }
}

namespace Plugin.Media.Abstractions
{
    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options);
    }

    public enum PhotoSize
    {
        Small = 1
    }

    public class StoreCameraMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }

        public int CompressionQuality { get; set; }
    }

    public class MediaFile : System.IDisposable
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        // A new stream over the photo's file each time, as the plugin gives.
        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }

        public void Dispose()
        {
        }
    }
}
