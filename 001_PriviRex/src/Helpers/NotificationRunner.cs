/*
 * Shows a push notification on a background task after a five-second delay. The caller returns at
 * once and does not wait for it.
 */
using System;
using System.Threading.Tasks;
using PriviRex.Services;

namespace PriviRex.Helpers
{
    public static class NotificationRunner
    {
        public static void Push(string title, string body)
        {
            Task.Run(async () =>
            {
                await Task.Delay(5000);
                Xamarin.Forms.DependencyService.Resolve<IPushNotification>().SendNotification(title, body);
            });
        }
    }
}
