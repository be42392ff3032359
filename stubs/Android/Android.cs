// Stand-in for Android and AndroidX (a host these machines lack): only the members that the Droid
// code and MainActivity use. What Android runs on its main thread runs one piece at a time here.
// Dialogs stay open until the user's part answers them; toasts, broadcasts and notifications are
// written to standard output and kept in AndroidDevice's lists; storage folders are real folders
// under one device folder ($ANDROID_STORAGE, else the temp dir).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;

namespace Android.App
{
    /// <summary>
    /// The stand-in device: the host's part launches an activity here, and the user's part reads
    /// what the screen showed.
    /// </summary>
    public static class AndroidDevice
    {
        private static readonly List<string> LinesShown = new List<string>();
        private static readonly List<AlertDialog> OpenDialogs = new List<AlertDialog>();

        public static readonly List<Widget.Toast> Toasts = new List<Widget.Toast>();
        public static readonly List<Intent> Broadcasts = new List<Intent>();
        public static readonly Dictionary<int, Notification> Notifications = new Dictionary<int, Notification>();

        /// <summary>
        /// The device folder: $ANDROID_STORAGE, else a folder in the temp dir.
        /// </summary>
        public static string Folder
        {
            get
            {
                var folder = System.Environment.GetEnvironmentVariable("ANDROID_STORAGE");
                return string.IsNullOrEmpty(folder) ? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "privirex-device") : folder;
            }
        }

        public static IReadOnlyList<string> Lines
        {
            get { lock (LinesShown) { return LinesShown.ToList(); } }
        }

        public static IReadOnlyList<AlertDialog> Dialogs
        {
            get { lock (OpenDialogs) { return OpenDialogs.ToList(); } }
        }

        /// <summary>
        /// Starts the app as Android starts its launcher activity: creates it and calls OnCreate(null).
        /// </summary>
        public static TActivity Launch<TActivity>() where TActivity : Activity, new()
        {
            var activity = new TActivity();
            // Application.Context becomes the launched activity here; on Android it is the
            // application's own context, not an activity.
            Application.Context = activity;
            // Only OnCreate runs, with a null bundle; Android follows it with OnStart and
            // OnResume.
            MainThread.Run(() => activity.Create(null));
            return activity;
        }

        public static void Write(string line)
        {
            lock (LinesShown)
            {
                LinesShown.Add(line);
            }
            Console.WriteLine(line);
        }

        internal static void Opened(AlertDialog dialog)
        {
            lock (OpenDialogs)
            {
                OpenDialogs.Add(dialog);
            }
        }

        internal static void Closed(AlertDialog dialog)
        {
            lock (OpenDialogs)
            {
                OpenDialogs.Remove(dialog);
            }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class ServiceAttribute : Attribute
    {
    }

    public class Application : ContextWrapper
    {
        public static Context Context { get; internal set; } = new ContextWrapper();
    }

    public class Activity : ContextWrapper
    {
        internal void Create(Bundle savedInstanceState)
        {
            OnCreate(savedInstanceState);
        }

        /// <summary>
        /// The body is empty here; on Android, an override that skips base.OnCreate throws
        /// SuperNotCalledException.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }
    }

    public enum StartCommandFlags
    {
        None = 0
    }

    public enum StartCommandResult
    {
        NotSticky = 2
    }

    public abstract class Service : ContextWrapper
    {
        public virtual void OnCreate()
        {
        }

        public virtual StartCommandResult OnStartCommand(Intent intent, StartCommandFlags flags, int startId)
        {
            return StartCommandResult.NotSticky;
        }

        public virtual IBinder OnBind(Intent intent)
        {
            return null;
        }

        public virtual void OnDestroy()
        {
        }

        /// <summary>
        /// The service is stopped right after OnStartCommand, whatever that returns; on Android, a
        /// started service keeps running until it is stopped.
        /// </summary>
        internal virtual void Run(Intent intent)
        {
            OnCreate();
            OnStartCommand(intent, StartCommandFlags.None, 1);
            OnDestroy();
        }
    }

    /// <summary>
    /// Handles each intent on a worker thread, then stops.
    /// </summary>
    public abstract class IntentService : Service
    {
        protected abstract void OnHandleIntent(Intent intent);

        /// <summary>
        /// Each start gets its own instance and worker task here, so two intents can be handled at
        /// once and OnDestroy runs once per intent. Android's IntentService handles queued intents
        /// one at a time in one instance.
        /// </summary>
        internal override void Run(Intent intent)
        {
            OnCreate();
            OnStartCommand(intent, StartCommandFlags.None, 1);
            Task.Run(() =>
            {
                try
                {
                    OnHandleIntent(intent);
                }
                finally
                {
                    OnDestroy();
                }
            });
        }
    }

    public class PendingIntent : Java.Lang.Object
    {
        private PendingIntent(Intent intent)
        {
            Intent = intent;
        }

        public Intent Intent { get; }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            // Context, requestCode and flags are ignored, and each call gives a new object;
            // Android matches an existing PendingIntent by request code and intent, and
            // UpdateCurrent replaces its extras.
            return new PendingIntent(intent);
        }
    }

    [Flags]
    public enum PendingIntentFlags
    {
        UpdateCurrent = 134217728
    }

    public enum NotificationImportance
    {
        Default = 3,
        High = 4
    }

    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
            Importance = importance;
        }

        public string Id { get; }

        public string Name { get; }

        public NotificationImportance Importance { get; }

        /// <summary>
        /// Lights, vibration and the pattern are dropped here; Android keeps them on the channel.
        /// </summary>
        public void EnableLights(bool lights)
        {
        }

        public void EnableVibration(bool vibration)
        {
        }

        public void SetVibrationPattern(long[] pattern)
        {
        }
    }

    public class Notification : Java.Lang.Object
    {
        public string Title { get; internal set; }

        public string Text { get; internal set; }

        public string BigText { get; internal set; }

        public string Summary { get; internal set; }

        public string ChannelId { get; internal set; }

        public int SmallIcon { get; internal set; }

        public bool Ongoing { get; internal set; }

        public PendingIntent ContentIntent { get; internal set; }
    }

    public class NotificationManager : Java.Lang.Object
    {
        /// <summary>
        /// Does nothing here, and Notify records any channel id; from Android 8, a notification
        /// whose channel was never created is not shown.
        /// </summary>
        public void CreateNotificationChannel(NotificationChannel channel)
        {
        }

        /// <summary>
        /// Posts the notification, replacing the one with the same id.
        /// </summary>
        public void Notify(int id, Notification notification)
        {
            lock (AndroidDevice.Notifications)
            {
                AndroidDevice.Notifications[id] = notification;
            }
            AndroidDevice.Write($"Notification {id}: {notification.Title} | {notification.Text ?? notification.BigText}");
        }
    }

    /// <summary>
    /// Android's main thread on the stand-in: what Android runs there (the launch, taps, dialog
    /// clicks, actions posted to it, and the rest of the awaits begun there) runs on the calling
    /// or a pool thread, but one piece at a time.
    /// </summary>
    internal sealed class MainThread : SynchronizationContext
    {
        private static readonly object Lock = new object();
        private readonly SynchronizationContext _outer;

        private MainThread(SynchronizationContext outer)
        {
            _outer = outer;
        }

        public static bool IsCurrent => Monitor.IsEntered(Lock);

        public static void Run(Action action)
        {
            var current = Current;
            (current as MainThread ?? new MainThread(current)).Send(_ => action(), null);
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            var previous = Current;
            SetSynchronizationContext(this);
            try
            {
                lock (Lock)
                {
                    d(state);
                }
            }
            finally
            {
                SetSynchronizationContext(previous);
            }
        }

        /// <summary>
        /// Queued through the context that the work began in, so that what it throws reaches it.
        /// </summary>
        public override void Post(SendOrPostCallback d, object state)
        {
            (_outer ?? new SynchronizationContext()).Post(_ => Send(d, state), null);
        }
    }

    /// <summary>
    /// A dialog that stays open until the user's part clicks a button or an item.
    /// </summary>
    public class AlertDialog : Java.Lang.Object, IDisposable
    {
        private readonly Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> _buttons;
        private readonly EventHandler<DialogClickEventArgs> _itemClicked;
        private readonly Dictionary<int, Widget.Button> _buttonViews = new Dictionary<int, Widget.Button>();

        private AlertDialog(Builder builder)
        {
            Title = builder.TitleText;
            Message = builder.MessageText;
            Items = builder.ItemTexts;
            _itemClicked = builder.ItemClicked;
            _buttons = builder.Buttons;
        }

        public event EventHandler DismissEvent;

        public string Title { get; }

        public string Message { get; }

        public string[] Items { get; }

        public bool IsShowing { get; private set; }

        public bool CanceledOnTouchOutside { get; private set; }

        public IEnumerable<string> Buttons => _buttons.Values.Select(b => b.Key);

        public void SetCanceledOnTouchOutside(bool cancel)
        {
            CanceledOnTouchOutside = cancel;
        }

        public void Show()
        {
            IsShowing = true;
            AndroidDevice.Opened(this);
            var items = Items == null ? "" : " [" + string.Join(", ", Items) + "]";
            AndroidDevice.Write($"Dialog: {Title} | {Message}{items} ({string.Join(", ", Buttons)})");
        }

        public Widget.Button GetButton(int whichButton)
        {
            if (!IsShowing || !_buttons.ContainsKey((DialogButtonType)whichButton))
            {
                return null;
            }
            if (!_buttonViews.TryGetValue(whichButton, out var button))
            {
                // This button only carries the text: its Click event is not wired to the dialog's
                // handler, so PerformClick on it neither runs the handler nor dismisses the
                // dialog, unlike an Android dialog button.
                _buttonViews[whichButton] = button = new Widget.Button(Application.Context) { Text = _buttons[(DialogButtonType)whichButton].Key };
            }
            return button;
        }

        /// <summary>
        /// The user's part: clicks the item at the index, then the dialog closes.
        /// </summary>
        public void ClickItem(int which)
        {
            MainThread.Run(() =>
            {
                _itemClicked?.Invoke(this, new DialogClickEventArgs(which));
                Dismiss();
            });
        }

        /// <summary>
        /// The user's part: clicks the button with this text, then the dialog closes.
        /// </summary>
        public void Click(string buttonText)
        {
            var button = _buttons.First(b => b.Value.Key == buttonText);
            MainThread.Run(() =>
            {
                button.Value.Value?.Invoke(this, new DialogClickEventArgs((int)button.Key));
                Dismiss();
            });
        }

        public void Dismiss()
        {
            if (!IsShowing)
            {
                return;
            }
            IsShowing = false;
            AndroidDevice.Closed(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
        }

        public class Builder : IDisposable
        {
            internal readonly Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>> Buttons =
                new Dictionary<DialogButtonType, KeyValuePair<string, EventHandler<DialogClickEventArgs>>>();

            public Builder(Context context)
            {
            }

            internal string TitleText { get; private set; }

            internal string MessageText { get; private set; }

            internal string[] ItemTexts { get; private set; }

            internal EventHandler<DialogClickEventArgs> ItemClicked { get; private set; }

            public Builder SetTitle(string title)
            {
                TitleText = title;
                return this;
            }

            public Builder SetMessage(string message)
            {
                MessageText = message;
                return this;
            }

            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler)
            {
                ItemTexts = items;
                ItemClicked = handler;
                return this;
            }

            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                Buttons[DialogButtonType.Positive] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
                return this;
            }

            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler)
            {
                Buttons[DialogButtonType.Negative] = new KeyValuePair<string, EventHandler<DialogClickEventArgs>>(text, handler);
                return this;
            }

            public AlertDialog Create()
            {
                return new AlertDialog(this);
            }

            public void Dispose()
            {
            }
        }
    }
}

namespace Android.Content
{
    public enum DialogButtonType
    {
        Neutral = -3,
        Negative = -2,
        Positive = -1
    }

    public class DialogClickEventArgs : EventArgs
    {
        public DialogClickEventArgs(int which)
        {
            Which = which;
        }

        public int Which { get; }
    }

    public abstract class Context : Java.Lang.Object
    {
        public const string NotificationService = "notification";

        private static readonly App.NotificationManager Notifications = new App.NotificationManager();

        /// <summary>
        /// Always the system resources here, with their fixed density; an Android context gives the
        /// app's own resources.
        /// </summary>
        public Resources Resources => Resources.System;

        public Java.Lang.Object GetSystemService(string name)
        {
            // Any other name gives null here; Android returns the matching system service.
            return name == NotificationService ? Notifications : null;
        }

        public Drawable GetDrawable(int id)
        {
            // Any id gives a new empty Drawable here; Android throws Resources.NotFoundException
            // for an id it does not know.
            return new Drawable();
        }

        /// <summary>
        /// Runs the service's OnCreate and OnStartCommand here, an IntentService's OnHandleIntent
        /// on a worker thread, then OnDestroy.
        /// </summary>
        public ComponentName StartService(Intent service)
        {
            // A new instance is made on every call; Android reuses a service that is already
            // running and calls only OnStartCommand again.
            var instance = (App.Service)Activator.CreateInstance(service.Component);
            instance.Run(service);
            return new ComponentName(service.Component);
        }

        public void SendBroadcast(Intent intent)
        {
            lock (App.AndroidDevice.Broadcasts)
            {
                App.AndroidDevice.Broadcasts.Add(intent);
            }
            // The broadcast is only recorded and printed, and no receiver is called; Android
            // delivers it to the registered receivers.
            App.AndroidDevice.Write($"Broadcast: {intent.Action} {string.Join(", ", intent.Extras.Values.Select(e => e.Key + "=" + e.Value))}");
        }
    }

    public class ContextWrapper : Context
    {
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(Type type)
        {
            ClassName = type.FullName;
        }

        public string ClassName { get; }
    }

    public class Intent : Java.Lang.Object
    {
        private Bundle _extras = new Bundle();

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public Intent(string action)
        {
            Action = action;
        }

        public string Action { get; }

        public Type Component { get; }

        /// <summary>
        /// Never null here, even with no extras; Android's Extras is null when the intent has none.
        /// </summary>
        public Bundle Extras => _extras;

        public Intent PutExtra(string name, string value)
        {
            _extras.PutString(name, value);
            return this;
        }

        public Intent PutExtras(Bundle extras)
        {
            // Replaces the extras with the given bundle, kept by reference; Android copies the
            // bundle's entries in alongside those already present.
            _extras = extras;
            return this;
        }

        public string GetStringExtra(string name)
        {
            return _extras.GetString(name);
        }
    }

    public class IntentFilter : Java.Lang.Object
    {
        public IntentFilter(string action)
        {
            Action = action;
        }

        public string Action { get; }
    }
}

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        public static Resources System { get; } = new Resources();

        /// <summary>
        /// The stand-in screen's density is 2 (xhdpi): 1 dp is 2 px.
        /// </summary>
        public DisplayMetrics DisplayMetrics { get; } = new DisplayMetrics { Density = 2f };
    }
}

namespace Android.OS
{
    public enum BuildVersionCodes
    {
        M = 23,
        N = 24,
        O = 26,
        P = 28
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>
            /// The stand-in device's Android version; the host's part may choose another.
            /// </summary>
            public static BuildVersionCodes SdkInt { get; set; } = BuildVersionCodes.P;
        }
    }

    public interface IBinder
    {
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, string> Values = new Dictionary<string, string>();

        public void PutString(string key, string value)
        {
            Values[key] = value;
        }

        public string GetString(string key)
        {
            return Values.TryGetValue(key, out var value) ? value : null;
        }
    }

    public static class Environment
    {
        public static string DirectoryDocuments => "Documents";

        public static Java.IO.File ExternalStorageDirectory => Folder("sdcard");

        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            return Folder(System.IO.Path.Combine("sdcard", type));
        }

        private static Java.IO.File Folder(string path)
        {
            var folder = System.IO.Path.Combine(App.AndroidDevice.Folder, path);
            // The folder is created on each call here; Android returns the path whether or not the
            // folder exists.
            Directory.CreateDirectory(folder);
            return new Java.IO.File(folder);
        }
    }
}

namespace Android.Util
{
    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1
    }

    public static class TypedValue
    {
        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            return unit == ComplexUnitType.Dip ? value * metrics.Density : value;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        public Color(int r, int g, int b, int a)
        {
            R = (byte)r;
            G = (byte)g;
            B = (byte)b;
            A = (byte)a;
        }

        public byte R { get; }

        public byte G { get; }

        public byte B { get; }

        public byte A { get; }
    }

    public class Bitmap : Java.Lang.Object
    {
    }

    public static class BitmapFactory
    {
        /// <summary>
        /// The system resources hold none of the app's ids, so no bitmap comes back.
        /// </summary>
        public static Bitmap DecodeResource(Resources resources, int id)
        {
            return null;
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
    }

    public class GradientDrawable : Drawable
    {
        public int StrokeWidth { get; private set; }

        public Color StrokeColor { get; private set; }

        public float CornerRadius { get; private set; }

        public void SetStroke(int width, Color color)
        {
            StrokeWidth = width;
            StrokeColor = color;
        }

        public void SetCornerRadius(float radius)
        {
            CornerRadius = radius;
        }
    }
}

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        public View(Context context)
        {
            Context = context;
        }

        public event EventHandler Click;

        public Context Context { get; }

        public Drawable Background { get; private set; }

        public int PaddingLeft { get; private set; }

        public int PaddingTop { get; private set; }

        public int PaddingRight { get; private set; }

        public int PaddingBottom { get; private set; }

        public void SetBackground(Drawable background)
        {
            Background = background;
        }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            PaddingLeft = left;
            PaddingTop = top;
            PaddingRight = right;
            PaddingBottom = bottom;
        }

        /// <summary>
        /// The user's part taps the view.
        /// </summary>
        public bool PerformClick()
        {
            App.MainThread.Run(() => Click?.Invoke(this, EventArgs.Empty));
            return Click != null;
        }
    }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        ClassText = 1,
        TextFlagNoSuggestions = 524288
    }
}

namespace Android.Widget
{
    public class TextView : Views.View
    {
        public TextView(Context context) : base(context)
        {
        }

        public string Text { get; set; }

        public Color TextColor { get; private set; }

        public void SetTextColor(Color color)
        {
            TextColor = color;
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context)
        {
        }

        public Android.Text.InputTypes InputType { get; set; } = Android.Text.InputTypes.ClassText;
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context)
        {
        }
    }

    public enum ToastLength
    {
        Short = 0,
        Long = 1
    }

    public class Toast : Java.Lang.Object
    {
        private Toast(string text)
        {
            Text = text;
        }

        public string Text { get; }

        public static Toast MakeText(Context context, string text, ToastLength duration)
        {
            return new Toast(text);
        }

        public void Show()
        {
            lock (App.AndroidDevice.Toasts)
            {
                App.AndroidDevice.Toasts.Add(this);
            }
            App.AndroidDevice.Write("Toast: " + Text);
        }
    }
}

namespace Android.Webkit
{
    public class WebSettings : Java.Lang.Object
    {
        public int TextZoom { get; set; } = 100;

        public bool BuiltInZoomControls { get; set; }

        public bool DisplayZoomControls { get; set; } = true;
    }

    public class WebView : Views.View
    {
        public WebView(Context context) : base(context)
        {
        }

        public WebSettings Settings { get; } = new WebSettings();

        public string Html { get; set; }
    }
}

namespace AndroidX.Core.App
{
    using Android.App;

    public static class NotificationCompat
    {
        public abstract class Style : Java.Lang.Object
        {
        }

        public class BigTextStyle : Style
        {
            internal string Text { get; private set; }

            internal string Summary { get; private set; }

            public BigTextStyle BigText(string text)
            {
                Text = text;
                return this;
            }

            public BigTextStyle SetSummaryText(string summary)
            {
                Summary = summary;
                return this;
            }
        }

        public class Builder : Java.Lang.Object
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context)
            {
            }

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Notification Notification => Build();

            /// <summary>
            /// The flag is ignored here; Android removes the notification when the user taps it.
            /// </summary>
            public Builder SetAutoCancel(bool autoCancel)
            {
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            /// <summary>
            /// The icon is dropped here; Android shows it as the notification's large icon.
            /// </summary>
            public Builder SetLargeIcon(Bitmap icon)
            {
                return this;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            public Builder SetOngoing(bool ongoing)
            {
                _notification.Ongoing = ongoing;
                return this;
            }

            public Builder SetChannelId(string channelId)
            {
                _notification.ChannelId = channelId;
                return this;
            }

            /// <summary>
            /// Only BigTextStyle's text and summary are kept; any other style is ignored here,
            /// where Android applies it.
            /// </summary>
            public Builder SetStyle(Style style)
            {
                if (style is BigTextStyle bigText)
                {
                    _notification.BigText = bigText.Text;
                    _notification.Summary = bigText.Summary;
                }
                return this;
            }

            public Notification Build()
            {
                return new Notification
                {
                    Title = _notification.Title,
                    Text = _notification.Text,
                    BigText = _notification.BigText,
                    Summary = _notification.Summary,
                    ChannelId = _notification.ChannelId,
                    SmallIcon = _notification.SmallIcon,
                    Ongoing = _notification.Ongoing,
                    ContentIntent = _notification.ContentIntent
                };
            }
        }
    }
}
