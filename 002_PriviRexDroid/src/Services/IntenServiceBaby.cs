/*
 * An Android intent service that, for each started intent, posts a notification through the
 * IPushNotification dependency and rebroadcasts a test message under action MY_ACTION. It shows
 * toasts when it starts and when it is destroyed.
 */
using Android.App;
using Android.Content;
using Android.OS;
using PriviRex.Services;
using System;
using Xamarin.Forms;

[assembly: Dependency(typeof(PriviRex.Droid.Services.IntenServiceBaby))]
namespace PriviRex.Droid.Services
{
    [Service]
    public class IntenServiceBaby : IntentService
    {
        IntentFilter intentfilter;
        public override void OnCreate()
        {
            base.OnCreate();
            intentfilter = new IntentFilter("MY_ACTION");
        }
        public override StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            Android.Widget.Toast.MakeText(this, "Intent Service is start", Android.Widget.ToastLength.Long).Show();
            // The base call queues the intent for OnHandleIntent on the worker thread, and the
            // toast shows on each start.
            return base.OnStartCommand(intent, flags, startId);
        }

        public override IBinder OnBind(Intent intent)
        {
            // Returning null makes the service start-only, so it cannot be bound.
            return null;
        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            Android.Widget.Toast.MakeText(this, "Intent Service Destroyed", Android.Widget.ToastLength.Long).Show();
        }
        protected override void OnHandleIntent(Intent intent)
        {
            var notificationService = DependencyService.Resolve<IPushNotification>();
            // The MESSAGE extra becomes the notification title, and the body carries the current
            // time.
            string message = intent.GetStringExtra("MESSAGE");
            notificationService.SendNotification(message, $"Новое сообщение - {DateTime.Now}");

            string testMessage = intent.GetStringExtra("Test_Message");
            Intent broadcastIntent = new Intent("MY_ACTION");
            // A missing Test_Message extra is null, and null concatenated with the suffix yields
            // the suffix alone.
            broadcastIntent.PutExtra("Test_Message", testMessage + "Readers....!!!!!");
            SendBroadcast(broadcastIntent);
        }
    }
}
