using System.Threading;
using Android.App;
using PriviRex.Droid;
using PriviRex.Helpers;

namespace Example
{
    /// <summary>
    /// The host's part: points the app at the API address given (the server stand-in), launches
    /// MainActivity on the stand-in Android, which prints what the screen shows, and keeps running.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            if (args.Length > 0)
            {
                GlobalSettingsHelper.Instance.KindergartenApiUrl = args[0].TrimEnd('/');
                GlobalSettingsHelper.Instance.SchoolApiUrl = args[0].TrimEnd('/');
            }
            AndroidDevice.Launch<MainActivity>();
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
