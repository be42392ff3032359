/*
 * Declares an asynchronous save of raw image bytes with a boolean outcome.
 */
using System.Threading.Tasks;

namespace PriviRex.Services
{
    public interface IDownloadService
    {
        Task<bool>SaveImage(byte[] file);

    }
}
