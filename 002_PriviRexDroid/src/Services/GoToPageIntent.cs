using Android.OS;
using PriviRex.Services;

[assembly:Xamarin.Forms.Dependency(typeof(PriviRex.Droid.Services.GoToPageIntent))]
namespace PriviRex.Droid.Services
{
    [Android.App.Service]
    public class GoToPageIntent : Android.App.IntentService
    {
        /// <summary>
        /// Opens the detail page for a fixed item id as the main page's detail, since Android pushes
        /// only inside a NavigationPage, and ignores the intent. It runs on a worker thread, not
        /// the UI thread.
        /// </summary>
        protected override void OnHandleIntent(Android.Content.Intent intent)
        {
            App.SetDetailedPage(new Views.ApplicationLogItemDetails(109212));
        }
    }
}
