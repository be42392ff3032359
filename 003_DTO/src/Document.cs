/*
 * A named file with its MIME type and content, all held as strings.
 */
namespace DTO
{
    public class Document
    {
        public string Name { get; set; }

        public string MimeType { get; set; }

        public string Content { get; set; }
    }
}
