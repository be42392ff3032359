/*
 * Posts local notifications that open MainActivity when tapped, and each public overload branches
 * on API level. From Android O it creates the high-importance channel solvirel_driver and posts
 * with id 1100; below O it posts an ongoing notification with id 11 and no channel. The
 * three-argument overload adds an expandable big-text body with a summary through the
 * CreateBigText extension. Small and big variants share an id on each path, so a new call replaces
 * whatever the previous one showed.
 */
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using AndroidX.Core.App;
using PriviRex.Droid;
using PriviRex.Droid.Services;
using PriviRex.Services;

[assembly: Xamarin.Forms.Dependency(typeof(PushNotification))]
namespace PriviRex.Droid.Services
{
    public class PushNotification : IPushNotification
    {
        /// <summary>
        /// Posts title and text as a plain notification on the path that matches the device's API
        /// level.
        /// </summary>
        public void SendNotification(string title, string text)
        {
            // Notification channels exist only from API 26, so the channel path must not run below
            // it.
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                this.SendSmallNotificationForOreo(title, text);
            }
            else
            {
                this.SendSmallNotificationForOther(title, text);
            }
        }

        public void SendNotification(string title, string text, string summary)
        {
            if (Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                this.SendBigNotificationForOreo(title, text, summary);
            }
            else
            {
                this.SendBigNotificationForOther(title, text, summary);
            }
        }

        void SendSmallNotificationForOther(string title, string text)
        {
            var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);

            // The intent names MainActivity explicitly, so a tap launches that activity through
            // the application context.
            var intent = new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity));
            // With request code 1 and no flags, an existing matching pending intent is reused
            // unchanged.
            var pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, 1, intent, 0);

            // A builder without a channel id is used only on this path, where channels do not
            // exist.
            var notificationBuilder = new NotificationCompat.Builder(Android.App.Application.Context);
            // Auto-cancel off and ongoing on keep the notification in the shade after a tap and
            // stop it from being swiped away.
            notificationBuilder.SetAutoCancel(false);
            notificationBuilder.SetContentTitle(title);
            notificationBuilder.SetContentText(text);
            notificationBuilder.SetSmallIcon(Resource.Drawable.notification_icon);
            notificationBuilder.SetContentIntent(pendingIntent);
            notificationBuilder.SetOngoing(true);
            notificationBuilder.Build();
            var notification = notificationBuilder.Notification;
            // Id 11 is shared with the big pre-O variant, so each replaces the other.
            notificationManager.Notify(11, notification);

        }

        void SendSmallNotificationForOreo(string title, string text)
        {
            // The same string serves as both the channel id and its user-visible name.
            string channelId = "solvirel_driver";


            var intent = new Intent(Application.Context, typeof(MainActivity));
            intent.PutExtras(new Bundle());
            intent.PutExtra("HELO", "HELO");
            global::Android.Graphics.Drawables.Drawable icon = Application.Context.GetDrawable(Resource.Drawable.notification_icon);
            // The bitmap is decoded from the app's own resources, where its resource id lives.
            Bitmap bmp = BitmapFactory.DecodeResource(Application.Context.Resources, Resource.Drawable.notification_icon);
            // UpdateCurrent replaces the extras of an existing pending intent.
            var pendingIntent = PendingIntent.GetActivity(Application.Context, 1, intent, PendingIntentFlags.UpdateCurrent);
            var notificationManager = (NotificationManager)Application.Context.GetSystemService(Application.NotificationService);

            // A channel's importance, lights and vibration are fixed once it is created. Creating
            // it again with the same id on later calls leaves those settings as they were.
            var notificationChannel = new NotificationChannel(channelId, channelId, NotificationImportance.High);
            notificationChannel.EnableLights(true);
            notificationChannel.EnableVibration(true);
            notificationChannel.SetVibrationPattern(new long[] { 1000 });

            // The channel must exist before posting, because on O and later a notification that
            // names an unknown channel is not shown.
            notificationManager.CreateNotificationChannel(notificationChannel);

            // Content text is set here, so the collapsed view shows it; the big variant passes its
            // text only to the style.
            var notification = new NotificationCompat.Builder(Application.Context, channelId)
                        .SetContentIntent(pendingIntent)
                        .SetContentTitle(title)
                        .SetContentText(text)
                        .SetSmallIcon(Resource.Drawable.notification_icon)
                        .SetLargeIcon(bmp)
                        .SetChannelId(channelId)
                        .Build();

            notificationManager.CreateNotificationChannel(notificationChannel);
            // Id 1100 is kept separate from the pre-O id 11.
            notificationManager.Notify(1100, notification);
        }

        /// <summary>
        /// The body is set only through the big-text style, and no separate content text is given.
        /// </summary>
        void SendBigNotificationForOther(string title, string text, string summary)
        {
            var notificationManager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);

            var intent = new Android.Content.Intent(Android.App.Application.Context, typeof(MainActivity));
            var pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, 1, intent, 0);

            var notificationBuilder = new NotificationCompat.Builder(Android.App.Application.Context);
            notificationBuilder.SetAutoCancel(false);
            notificationBuilder.SetContentTitle(title);
            notificationBuilder.SetSmallIcon(Resource.Drawable.notification_icon);
            notificationBuilder.SetContentIntent(pendingIntent);
            notificationBuilder.SetOngoing(true);
            notificationBuilder.CreateBigText(text, summary);
            notificationBuilder.Build();
            var notification = notificationBuilder.Notification;
            notificationManager.Notify(11, notification);

        }

        /// <summary>
        /// Oreo big-text variant. It shares channel solvirel_driver and notification id 1100 with the
        /// small variant, so the two replace each other.
        /// </summary>
        void SendBigNotificationForOreo(string title, string text, string summary)
        {
            string channelId = "solvirel_driver";


            var intent = new Intent(Application.Context, typeof(MainActivity));
            intent.PutExtras(new Bundle());
            intent.PutExtra("HELO", "HELO");
            global::Android.Graphics.Drawables.Drawable icon = Application.Context.GetDrawable(Resource.Drawable.notification_icon);
            Bitmap bmp = BitmapFactory.DecodeResource(Application.Context.Resources, Resource.Drawable.notification_icon);
            // This uses the same request code 1 and UpdateCurrent as the small variant, so both
            // share one pending intent whose extras the latest call sets.
            var pendingIntent = PendingIntent.GetActivity(Application.Context, 1, intent, PendingIntentFlags.UpdateCurrent);
            var notificationManager = (NotificationManager)Application.Context.GetSystemService(Application.NotificationService);

            var notificationChannel = new NotificationChannel(channelId, channelId, NotificationImportance.High);
            notificationChannel.EnableLights(true);
            notificationChannel.EnableVibration(true);
            notificationChannel.SetVibrationPattern(new long[] { 1000 });

            notificationManager.CreateNotificationChannel(notificationChannel);
            var notificationBuilder = new NotificationCompat.Builder(Application.Context, channelId);
            var notification = notificationBuilder
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title)
                .CreateBigText(text, summary)

                .SetSmallIcon(Resource.Drawable.notification_icon)
                .SetLargeIcon(bmp)
                .SetChannelId(channelId)
                .Build();

            notificationManager.CreateNotificationChannel(notificationChannel);
            notificationManager.Notify(1100, notification);
        }
    }
    /// <summary>
    /// Applies a BigTextStyle with body as the expanded text and summary as its summary line. It
    /// returns the same builder so it fits in a fluent chain.
    /// </summary>
    static class NotificationBuilderExtensions
    {
        public static NotificationCompat.Builder CreateBigText(this NotificationCompat.Builder builder, string body, string summary)
        {
            var style = new NotificationCompat.BigTextStyle();
            style.BigText(body);
            style.SetSummaryText(summary);
            builder.SetStyle(style);

            return builder;
        }
    }
}
