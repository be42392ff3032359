/*
 * Exercises the Android implementations of the app's platform services, each resolved through
 * DependencyService from a freshly launched app: notifications on the Oreo and older paths, a
 * delayed notification, the intent service, the page-opening intent, file paths and logging,
 * downloads, embedded assets and culture lookup. Results are read from what AndroidDevice records
 * (notifications by id, toasts, broadcasts, dialogs) and from the files written under the device
 * folder. The tests that change global state, the reported SDK version or the culture, set it back
 * before they end so later tests start alike.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using PriviRex.DAL;
using PriviRex.DAL.Entities;
using PriviRex.Droid.Services;
using PriviRex.Helpers;
using PriviRex.Services;
using PriviRex.Views;
using Xamarin.Forms;
using Xunit;

namespace PriviRex.Tests
{
    public class DroidServicesTests
    {
        /// <summary>
        /// Resets the settings with nobody signed in and launches MainActivity before resolving T,
        /// so every test that uses it gets its service from the same fresh start.
        /// </summary>
        private static T Service<T>() where T : class
        {
            Phone.Reset();
            Phone.Launch();
            return DependencyService.Get<T>();
        }

        [Fact]
        public void NotificationsTakeTheOreoOrTheOlderPath()
        {
            var push = Service<IPushNotification>();
            push.SendNotification("Заголовок", "Текст");
            // On the default SDK version the notification goes to id 1100 with a channel; the
            // three-argument overload posts to the same id, so it replaces the first one and adds
            // the big text and the summary.
            Assert.Equal("solvirel_driver", AndroidDevice.Notifications[1100].ChannelId);
            Assert.Equal("Текст", AndroidDevice.Notifications[1100].Text);
            push.SendNotification("Большое", "Длинный текст", "Итог");
            Assert.Equal("Длинный текст", AndroidDevice.Notifications[1100].BigText);
            Assert.Equal("Итог", AndroidDevice.Notifications[1100].Summary);

            // Below Oreo the older path is taken, which the asserts show posts under id 11 as an
            // ongoing notification with the app's icon; the finally block puts P back so later
            // tests take the channel path again.
            Build.VERSION.SdkInt = BuildVersionCodes.M;
            try
            {
                push.SendNotification("Старый", "Путь");
                Assert.True(AndroidDevice.Notifications[11].Ongoing);
                Assert.Equal("Путь", AndroidDevice.Notifications[11].Text);
                push.SendNotification("Старый", "Большой путь", "Итог");
                Assert.Equal("Большой путь", AndroidDevice.Notifications[11].BigText);
                Assert.Equal(PriviRex.Droid.Resource.Drawable.notification_icon, AndroidDevice.Notifications[11].SmallIcon);
            }
            finally
            {
                Build.VERSION.SdkInt = BuildVersionCodes.P;
            }
        }

        [Fact]
        public void NotificationRunnerShowsTheNotificationLater()
        {
            Service<IPushNotification>();
            var started = DateTime.Now;
            NotificationRunner.Push("Позже", "Через пять секунд");
            // Push must return before the notification is shown; id 1100 may still hold an earlier
            // test's notification, so only a title from this call fails the check.
            Assert.False(AndroidDevice.Notifications.TryGetValue(1100, out var early) && early.Title == "Позже");
            Phone.WaitFor(() => AndroidDevice.Notifications[1100].Title == "Позже", "the notification");
            // WaitFor polls for up to 10 s; at least 4.9 s elapsed shows the push was delayed,
            // with a little slack for clock rounding.
            Assert.True(DateTime.Now - started >= TimeSpan.FromSeconds(4.9));
        }

        [Fact]
        public void IntentServiceToastsNotifiesAndBroadcasts()
        {
            // Toasts and broadcasts from earlier tests stay recorded, so the counts are taken
            // first and only what is added after them is checked.
            var toasts = AndroidDevice.Toasts.Count;
            var broadcasts = AndroidDevice.Broadcasts.Count;
            Service<IIntentServicePusher>().Push("ignored");
            // The destroy toast comes last, so waiting for two new toasts also covers the
            // notification and the broadcast.
            Phone.WaitFor(() => AndroidDevice.Toasts.Count == toasts + 2, "the destroy toast");
            Assert.Equal(new[] { "Intent Service is start", "Intent Service Destroyed" }, AndroidDevice.Toasts.Skip(toasts).Select(t => t.Text));
            Assert.Equal("MESSAGEBODY", AndroidDevice.Notifications[1100].Title);
            Assert.StartsWith("Новое сообщение - ", AndroidDevice.Notifications[1100].Text);
            // Single requires exactly one new broadcast from this push.
            var broadcast = AndroidDevice.Broadcasts.Skip(broadcasts).Single();
            Assert.Equal("MY_ACTION", broadcast.Action);
            Assert.Equal("Readers....!!!!!", broadcast.GetStringExtra("Test_Message"));
        }

        [Fact]
        public void GoToPageIntentOpensTheRequestDetails()
        {
            Phone.Reset(Phone.AigulIin, Phone.AigulPhone);
            Phone.Launch();
            Phone.TapText(Phone.WaitForPage<SelectService>(), "Дошкольное образование");
            Phone.WaitForPage<MasterDetailPageDetail>();
            // Starting the service on the application context while the main page is up opens the
            // request details; the request it asks for is not on the server, so the page reports
            // it as not found.
            Android.App.Application.Context.StartService(new Intent(Android.App.Application.Context, typeof(GoToPageIntent)));
            Phone.WaitForPage<ApplicationLogItemDetails>();
            Phone.Answer("Request not found");
        }

        [Fact]
        public void FilePathProviderKeepsTheDatabaseAndTheLogUnderTheDeviceStorage()
        {
            var files = Service<IFilePathProvider>();
            var folder = files.GetFolder();
            // The folder lies under the device folder as sdcard/calvalia/database and must exist
            // once GetFolder has returned.
            Assert.Equal(Path.Combine(AndroidDevice.Folder, "sdcard", "calvalia", "database"), folder);
            Assert.True(Directory.Exists(folder));
            Assert.Equal("file:///android_asset/", files.GetBundlePath());

            // Signing in makes the app point its database path at this folder; waiting for it
            // ensures the repository below writes its file, named calvalia, there.
            MenuTests.MainPage(Phone.AigulIin, Phone.AigulPhone);
            Phone.WaitFor(() => GlobalSettingsHelper.Instance.DbPath == folder, "the DB path");
            var repository = new Repository<HistoryStates>();
            repository.Insert(new HistoryStates { Code = 9, NameRu = "Проверка" });
            repository.Commit();
            Assert.True(File.Exists(Path.Combine(folder, "calvalia")));

            files.WriteTextToLog("первая строка");
            // Each log line splits on tabs into three fields: the text last, the writing thread's
            // managed id second; the first field is not checked.
            var line = File.ReadAllLines(Path.Combine(folder, "log.txt")).Last().Split('\t');
            Assert.Equal(3, line.Length);
            Assert.Equal("первая строка", line[2]);
            Assert.Equal(System.Environment.CurrentManagedThreadId.ToString(), line[1]);
        }

        [Fact]
        public void DownloadNamesTheFileBySignature()
        {
            var download = Service<IDownloadService>();
            var documents = Android.OS.Environment.GetExternalStoragePublicDirectory(Android.OS.Environment.DirectoryDocuments).AbsolutePath;
            // Returns the extension of the one new file in Documents and checks it holds the saved
            // bytes unchanged; listing the folder before and after separates it from files left by
            // earlier saves.
            string Save(params byte[] bytes)
            {
                var before = Directory.GetFiles(documents);
                // The file is named by the millisecond: each save gets one of its own.
                System.Threading.Thread.Sleep(2);
                Assert.True(download.SaveImage(bytes).Result);
                var file = Directory.GetFiles(documents).Except(before).Single();
                Assert.Equal(bytes, File.ReadAllBytes(file));
                return Path.GetExtension(file);
            }
            // Only the leading bytes decide the extension: the first two arrays differ in their
            // fourth byte and both give .jpg, while the last byte keeps each content distinct.
            Assert.Equal(".jpg", Save(255, 216, 255, 224, 1));
            Assert.Equal(".jpg", Save(255, 216, 255, 225, 2));
            Assert.Equal(".png", Save(137, 80, 78, 71, 3));
            Assert.Equal(".pdf", Save(37, 80));
            // A null array makes SaveImage return false rather than throw.
            Assert.False(download.SaveImage(null).Result);
        }

        [Fact]
        public void AssetsAreTheEmbeddedTemplates()
        {
            var assets = Service<IAssetsManager>();
            // Each template is checked for its placeholder text; an unknown asset name gives an
            // empty string, not an exception.
            Assert.Contains("base64string#page=pageNumber", assets.Get("pdfview.html"));
            Assert.Contains("base64,base64string", assets.Get("image.html"));
            Assert.Equal("", assets.Get("missing.html"));
        }

        [Fact]
        public void LocalizationGivesTheSavedCultureElseRussian()
        {
            var localize = Service<ILocalize>();
            GlobalSettingsHelper.Instance.CurrentCulture = "kk-Kz";
            // CultureInfo normalizes the casing, so the stored kk-Kz comes back as kk-KZ; a value
            // that is no culture at all falls back to ru-RU.
            Assert.Equal("kk-KZ", localize.GetCurrentCultureInfo().Name);
            GlobalSettingsHelper.Instance.CurrentCulture = "not a culture!";
            Assert.Equal("ru-RU", localize.GetCurrentCultureInfo().Name);
            // Puts back the culture that Phone.Reset sets, so later tests see Russian.
            GlobalSettingsHelper.Instance.CurrentCulture = "ru-Ru";
        }
    }
}
