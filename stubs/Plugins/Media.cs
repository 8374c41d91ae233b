// Stand-in for Plugin.Media (CrossMedia, IMedia, MediaFile): the gallery and the camera. Both
// give the small picture photo.png kept next to this file (embedded), copied to a new temp file.
using System;
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Small,
        Medium,
        Large,
        Full
    }

    public class MediaOptions
    {
        public PhotoSize PhotoSize { get; set; } = PhotoSize.Full;

        public int CompressionQuality { get; set; } = 100;
    }

    public class PickMediaOptions : MediaOptions
    {
    }

    public class StoreCameraMediaOptions : MediaOptions
    {
        public bool AllowCropping { get; set; }

        public bool SaveToAlbum { get; set; }

        /// <summary>Folder of the saved photo.</summary>
        public string Directory { get; set; }

        /// <summary>File name of the saved photo (".png" is added when it has no extension).</summary>
        public string Name { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream() => File.OpenRead(Path);
    }

    public interface IMedia
    {
        bool IsCameraAvailable { get; }

        bool IsTakePhotoSupported { get; }

        bool IsPickPhotoSupported { get; }

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);

        Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        static readonly Lazy<IMedia> _current = new Lazy<IMedia>(() => new MediaImplementation());

        public static IMedia Current => _current.Value;
    }

    public class MediaImplementation : IMedia
    {
        public bool IsCameraAvailable => true;

        public bool IsTakePhotoSupported => true;

        public bool IsPickPhotoSupported => true;

        /// <summary>
        /// Always returns a file and ignores PhotoSize and CompressionQuality, unlike the plugin,
        /// which gives null when the user cancels and resizes or compresses as asked.
        /// </summary>
        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            return Task.FromResult(SavePhoto(null, "picked_" + Guid.NewGuid().ToString("N") + ".png"));
        }

        public Task<MediaFile> TakePhotoAsync(StoreCameraMediaOptions options)
        {
            var name = string.IsNullOrEmpty(options?.Name) ? "photo_" + Guid.NewGuid().ToString("N") : options.Name;
            if (!Path.HasExtension(name))
                name += ".png";
            return Task.FromResult(SavePhoto(options?.Directory, name));
        }

        /// <summary>Copies the embedded picture to a temp file.</summary>
        static MediaFile SavePhoto(string directory, string name)
        {
            var folder = Path.Combine(Path.GetTempPath(), "welnonor-media", directory ?? string.Empty);
            System.IO.Directory.CreateDirectory(folder);
            var path = Path.Combine(folder, name);
            using (var source = typeof(MediaImplementation).Assembly.GetManifestResourceStream("Plugins.photo.png"))
            using (var target = File.Create(path))
                source.CopyTo(target);
            return new MediaFile(path);
        }
    }
}
