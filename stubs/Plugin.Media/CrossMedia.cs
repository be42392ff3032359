// Stand-in for Plugin.Media (Xam.Plugin.Media), which no registry serves here: the stand-in gallery
// returns the photo that the user's part chose with ChoosePhoto, or null when none was chosen (the
// user cancelled). Only the members the app calls.
using System.IO;
using System.Threading.Tasks;
using Plugin.Media.Abstractions;

namespace Plugin.Media.Abstractions
{
    public enum PhotoSize
    {
        Full,
        Medium
    }

    public class PickMediaOptions
    {
        public PhotoSize PhotoSize { get; set; }
    }

    public class MediaFile
    {
        public MediaFile(string path)
        {
            Path = path;
        }

        public string Path { get; }

        public Stream GetStream()
        {
            return File.OpenRead(Path);
        }
    }

    public interface IMedia
    {
        bool IsPickPhotoSupported { get; }

        Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null);
    }
}

namespace Plugin.Media
{
    public static class CrossMedia
    {
        public static Gallery Current { get; } = new Gallery();
    }

    public class Gallery : IMedia
    {
        private string _chosen;

        public bool IsPickPhotoSupported => true;

        /// <summary>
        /// The user's part: the photo the next pick returns, once; null cancels the pick.
        /// </summary>
        public void ChoosePhoto(string path)
        {
            _chosen = path;
        }

        public Task<MediaFile> PickPhotoAsync(PickMediaOptions options = null)
        {
            var path = _chosen;
            _chosen = null;
            return Task.FromResult(path == null ? null : new MediaFile(path));
        }
    }
}
