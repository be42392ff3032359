/*
 * Holds a file's content as one Base64-encoded string.
 */
namespace PriviRex.ViewModels
{
    public class InputFileModel
    {
        public string Base64String { get; set; }
    }
}
