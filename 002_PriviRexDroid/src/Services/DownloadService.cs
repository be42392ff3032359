/*
 * Saves a byte array to the public Documents folder under a timestamp name and picks the extension
 * from the first bytes. Success returns true and any exception returns false.
 */
using Android.OS;
using PriviRex.Services;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;

[assembly: Xamarin.Forms.Dependency(typeof(PriviRex.Droid.Services.DownloadService))]
namespace PriviRex.Droid.Services
{
    public class DownloadService : IDownloadService
    {
        public async Task<bool> SaveImage(byte[] file)
        {
            try
            {
                // Storage permission is requested when not yet granted, and saving proceeds
                // whatever the answer; a refused write ends in the catch.
                if (await CrossPermissions.Current.CheckPermissionStatusAsync(Permission.Storage) != PermissionStatus.Granted)
                {
                    var results = await CrossPermissions.Current.RequestPermissionsAsync(Permission.Storage);
                    //Best practice to always check that the key exists
                    if (results.ContainsKey(Permission.Storage))
                    {
                        var status = results[Permission.Storage];
                    }
                }
                string extension = "";
                // The first four bytes are joined as decimal text and compared, so FF D8 FF E0
                // becomes "255, 216, 255, 224" and selects ".jpg". Anything else, including input
                // shorter than four bytes, falls to ".pdf".
                if (string.Join(", ", file.Take(4)) == "255, 216, 255, 225"
                    || string.Join(", ", file.Take(4)) == "255, 216, 255, 224")
                {
                    extension = ".jpg";
                }
                else if (string.Join(", ", file.Take(4)) == "137, 80, 78, 71")
                {
                    extension = ".png";
                }
                else
                {
                    extension = ".pdf";
                }
                // The name is the local time to the millisecond, so a second save in the same
                // millisecond with the same extension overwrites the first.
                string FILENAME = DateTime.Now.ToString("yyyyMMddHHmmssfff") + extension;
                File.WriteAllBytes(Path.Combine(Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath, FILENAME), file);

                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }
    }
}
