/*
 * Starts IntenServiceBaby from the application context with a fixed MESSAGE extra, "MESSAGEBODY",
 * which that service then shows as the notification title.
 */
using Android.App;
using Android.Content;
using PriviRex.Services;

[assembly: Xamarin.Forms.Dependency(typeof(PriviRex.Droid.Services.Pusher))]
namespace PriviRex.Droid.Services
{
    public class Pusher : IIntentServicePusher
    { 
        public void Push(string text)
        {
            var intent = new Intent(Android.App.Application.Context, typeof(IntenServiceBaby));
            intent.PutExtra("MESSAGE", "MESSAGEBODY");
            Android.App.Application.Context.StartService(intent);
        }
    }
}
