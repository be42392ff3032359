using System.IO;

namespace PriviRex.Models
{
    /// <summary>
    /// A picked photo: its file name and its open stream.
    /// </summary>
    public class ImageModel
    {
        public ImageModel(string path, Stream stream)
        {
            Name = Path.GetFileName(path);
            Stream = stream;
        }

        public string Name { get; set; }

        public Stream Stream { get; set; }
    }
}
