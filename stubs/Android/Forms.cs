// Stand-in for Xamarin.Forms' Android platform (Forms.Init, FormsAppCompatActivity, the renderer
// base classes): a page that becomes visible gets Appearing, the registered renderers of its
// elements are created (OnElementChanged) and told of later property changes
// (OnElementPropertyChanged), and one line per page shown is written to standard output.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target)
        {
        }
    }

    public static class Forms
    {
        private static bool _alertsAnswered;

        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Sets Device.PlatformServices, the system resources and the registered renderers and
        /// dependencies, and answers Forms' alerts with the stand-in AlertDialog.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            // Device.Info reports a fixed 1080×1920 screen at a scaling factor of 2, unlike
            // Xamarin.Forms on Android, which reads the device's display metrics.
            Device.PlatformServices = new AndroidPlatformServices();
            Device.Info = new AndroidDeviceInfo();
            // The idiom is always Phone here, whereas Xamarin.Forms on Android picks Phone or
            // Tablet from the device's screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            if (!_alertsAnswered)
            {
                _alertsAnswered = true;
                // The subscriptions are made on the first Init call only, so later alerts and
                // action sheets keep using that first call's context.
                MessagingCenter.Subscribe<Page, AlertArguments>(typeof(Forms), Page.AlertSignalName, (page, args) => ShowAlert(activity, args));
                MessagingCenter.Subscribe<Page, ActionSheetArguments>(typeof(Forms), Page.ActionSheetSignalName, (page, args) => ShowActionSheet(activity, args));
            }
            IsInitialized = true;
        }

        private static void ShowAlert(Context context, AlertArguments args)
        {
            var builder = new AlertDialog.Builder(context).SetTitle(args.Title).SetMessage(args.Message);
            if (args.Accept != null)
            {
                builder.SetPositiveButton(args.Accept, (s, e) => args.SetResult(true));
            }
            builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(false));
            builder.Create().Show();
        }

        private static void ShowActionSheet(Context context, ActionSheetArguments args)
        {
            var buttons = args.Buttons.ToArray();
            var builder = new AlertDialog.Builder(context).SetTitle(args.Title)
                .SetItems(buttons, (s, e) => args.SetResult(buttons[e.Which]));
            if (args.Cancel != null)
            {
                builder.SetNegativeButton(args.Cancel, (s, e) => args.SetResult(args.Cancel));
            }
            builder.Create().Show();
        }

        private class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources()
            {
                return new ResourceDictionary();
            }
        }

        private class AndroidDeviceInfo : DeviceInfo
        {
            /// <summary>
            /// These three sizes are fixed values, not read from the device's display.
            /// </summary>
            public override Size PixelScreenSize => new Size(1080, 1920);

            public override Size ScaledScreenSize => new Size(540, 960);

            public override double ScalingFactor => 2;
        }

        /// <summary>
        /// Both timer methods do nothing here, so ticker-driven animations never advance, unlike
        /// Xamarin.Forms on Android, whose ticker fires once per frame.
        /// </summary>
        private class StandInTicker : Ticker
        {
            protected override void EnableTimer()
            {
            }

            protected override void DisableTimer()
            {
            }
        }

        private class AndroidPlatformServices : IPlatformServices
        {
            public bool IsInvokeRequired => !MainThread.IsCurrent;

            /// <summary>
            /// The theme is always Light, unlike Xamarin.Forms on Android, which reads it from the
            /// device's UI mode.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public string RuntimePlatform => Device.Android;

            /// <summary>
            /// The calling thread stands for the main thread, one at a time.
            /// </summary>
            public void BeginInvokeOnMainThread(Action action)
            {
                MainThread.Run(action);
            }

            public Ticker CreateTicker()
            {
                return new StandInTicker();
            }

            public Assembly[] GetAssemblies()
            {
                return AppDomain.CurrentDomain.GetAssemblies();
            }

            public string GetHash(string input)
            {
                return GetMD5Hash(input);
            }

            public string GetMD5Hash(string input)
            {
                using (var md5 = MD5.Create())
                {
                    return string.Concat(md5.ComputeHash(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));
                }
            }

            /// <summary>
            /// The targetElementType and useOldSizes arguments are ignored here, whereas
            /// Xamarin.Forms chooses sizes by them.
            /// </summary>
            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: case NamedSize.Caption: return 12;
                    case NamedSize.Medium: case NamedSize.Subtitle: return 16;
                    case NamedSize.Large: return 20;
                    case NamedSize.Title: return 22;
                    case NamedSize.Header: return 24;
                    default: return 14;
                }
            }

            public Color GetNamedColor(string name)
            {
                return Color.Default;
            }

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                {
                    return new MemoryStream(await client.GetByteArrayAsync(uri, cancellationToken));
                }
            }

            /// <summary>
            /// Xamarin.Forms on Android returns the application's isolated storage here, but this
            /// stub always throws.
            /// </summary>
            public IIsolatedStorageFile GetUserStoreForApplication()
            {
                throw new NotSupportedException("The stand-in device has no isolated storage.");
            }

            /// <summary>
            /// The URI is only written out, where Xamarin.Forms on Android starts an activity to
            /// view it.
            /// </summary>
            public void OpenUriAction(Uri uri)
            {
                AndroidDevice.Write("Open: " + uri);
            }

            /// <summary>
            /// The callback runs on a thread-pool thread each interval, unlike Xamarin.Forms on
            /// Android, which posts it to the main looper. A false result from the callback
            /// disposes the timer.
            /// </summary>
            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ =>
                {
                    if (!callback())
                    {
                        timer.Dispose();
                    }
                }, null, interval, interval);
            }

            public void QuitApplication()
            {
            }

            /// <summary>
            /// Every view measures as 100×40 regardless of its constraints, unlike Xamarin.Forms,
            /// which measures the native view.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                return new SizeRequest(new Size(100, 40));
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>
        /// Shows the application's main page on the stand-in screen.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Screen.Load(application, this);
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }

        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IDisposable
    {
        VisualElement Element { get; }

        void SetElement(VisualElement element);
    }

    public abstract class VisualElementRenderer<TElement> : IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(Context context)
        {
            Context = context ?? global::Android.App.Application.Context;
        }

        public Context Context { get; }

        public TElement Element { get; private set; }

        VisualElement IVisualElementRenderer.Element => Element;

        public void SetElement(VisualElement element)
        {
            var oldElement = Element;
            if (oldElement != null)
            {
                oldElement.PropertyChanged -= ElementPropertyChanged;
            }
            Element = (TElement)element;
            if (Element != null)
            {
                Element.PropertyChanged += ElementPropertyChanged;
            }
            OnElementChanged(new ElementChangedEventArgs<TElement>(oldElement, Element));
        }

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e)
        {
        }

        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (Element != null)
            {
                Element.PropertyChanged -= ElementPropertyChanged;
            }
        }

        private void ElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnElementPropertyChanged(sender, e);
        }
    }

    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(Context context) : base(context)
        {
        }

        public TNativeView Control { get; private set; }

        protected abstract TNativeView CreateNativeControl();

        protected void SetNativeControl(TNativeView control)
        {
            Control = control;
        }

        /// <summary>
        /// Unlike Xamarin.Forms, whose base ViewRenderer leaves creating the native control to
        /// subclasses, this stub creates the control here once an element is set and no control
        /// exists.
        /// </summary>
        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            base.OnElementChanged(e);
            if (e.NewElement != null && Control == null)
            {
                SetNativeControl(CreateNativeControl());
            }
        }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        public EntryRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The text is copied only when the control is created, and later changes to Entry.Text are
        /// not passed on. Xamarin.Forms' EntryRenderer keeps the two in step.
        /// </summary>
        protected override global::Android.Widget.EditText CreateNativeControl()
        {
            return new global::Android.Widget.EditText(Context) { Text = Element.Text };
        }
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        public ButtonRenderer() : base(null)
        {
        }

        public ButtonRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The text is copied only when the control is created, and later changes to Button.Text
        /// are not passed on, unlike Xamarin.Forms' ButtonRenderer.
        /// </summary>
        protected override global::Android.Widget.Button CreateNativeControl()
        {
            var button = new global::Android.Widget.Button(Context) { Text = Element.Text };
            button.Click += (s, e) => ((IButtonController)Element).SendClicked();
            return button;
        }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(Context context) : base(context)
        {
        }

        protected override global::Android.Webkit.WebView CreateNativeControl()
        {
            return new global::Android.Webkit.WebView(Context) { Html = (Element.Source as HtmlWebViewSource)?.Html };
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color color)
        {
            return new global::Android.Graphics.Color((int)(color.R * 255), (int)(color.G * 255), (int)(color.B * 255), (int)(color.A * 255));
        }
    }

    /// <summary>
    /// The stand-in screen: what is shown, and the renderers of what is shown.
    /// </summary>
    public static class Screen
    {
        private static readonly ConditionalWeakTable<Element, IVisualElementRenderer> Renderers = new ConditionalWeakTable<Element, IVisualElementRenderer>();
        private static readonly ConditionalWeakTable<Page, object> Tracked = new ConditionalWeakTable<Page, object>();
        private static readonly List<Page> Shown = new List<Page>();
        private static Application _application;
        private static Context _context;
        private static bool _popupsWatched;

        /// <summary>
        /// Every page and popup shown, in order, once its renderers exist.
        /// </summary>
        public static IReadOnlyList<Page> PagesShown
        {
            get { lock (Shown) { return Shown.ToList(); } }
        }

        /// <summary>
        /// The page on top: the last popup, else the last modal page, else the main page's visible
        /// page.
        /// </summary>
        public static Page CurrentPage
        {
            get
            {
                var popup = PopupNavigation.Instance.PopupStack.LastOrDefault();
                if (popup != null)
                {
                    return popup;
                }
                var modal = _application?.MainPage?.Navigation.ModalStack.LastOrDefault();
                return Visible(modal ?? _application?.MainPage);
            }
        }

        public static IVisualElementRenderer RendererOf(Element element)
        {
            return Renderers.TryGetValue(element, out var renderer) ? renderer : null;
        }

        internal static void Load(Application application, Context context)
        {
            if (_application != null)
            {
                _application.PropertyChanged -= ApplicationPropertyChanged;
                _application.ModalPushed -= ModalPushed;
                _application.ModalPopped -= ModalPopped;
            }
            _application = application;
            _context = context;
            application.PropertyChanged += ApplicationPropertyChanged;
            application.ModalPushed += ModalPushed;
            application.ModalPopped += ModalPopped;
            if (!_popupsWatched)
            {
                _popupsWatched = true;
                PopupNavigation.Instance.Pushed += (s, popup) =>
                {
                    Render(popup);
                    lock (Shown)
                    {
                        Shown.Add(popup);
                    }
                    Write("Popup", popup);
                };
            }
            Appear(application.MainPage);
        }

        private static void ApplicationPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Application.MainPage))
            {
                // As Android's platform does, a new main page drops the modal pages.
                var navigation = _application.MainPage.Navigation;
                _application.ModalPopped -= ModalPopped;
                while (navigation.ModalStack.Count > 0)
                {
                    navigation.PopModalAsync(false).Wait();
                }
                _application.ModalPopped += ModalPopped;
                Appear(_application.MainPage);
            }
        }

        private static void ModalPushed(object sender, ModalPushedEventArgs e)
        {
            Appear(e.Modal);
        }

        private static void ModalPopped(object sender, ModalPoppedEventArgs e)
        {
            ((IPageController)e.Modal).SendDisappearing();
            Appear(_application.MainPage.Navigation.ModalStack.LastOrDefault() ?? _application.MainPage);
        }

        private static Page Visible(Page page)
        {
            switch (page)
            {
                case NavigationPage navigation:
                    return Visible(navigation.CurrentPage);
                case MasterDetailPage masterDetail:
                    return Visible(masterDetail.IsPresented ? masterDetail.Master : masterDetail.Detail);
                case TabbedPage tabbed:
                    return Visible(tabbed.CurrentPage);
                default:
                    return page;
            }
        }

        private static void Appear(Page page)
        {
            if (page == null)
            {
                return;
            }
            Track(page);
            Render(page);
            ((IPageController)page).SendAppearing();
            if (page is MasterDetailPage masterDetail)
            {
                ((IPageController)masterDetail.Master).SendAppearing();
                Appear(masterDetail.Detail);
                return;
            }
            var visible = Visible(page);
            lock (Shown)
            {
                Shown.Add(visible);
            }
            Write("Page", visible);
        }

        private static void Write(string what, Page page)
        {
            AndroidDevice.Write($"{what}: {page.GetType().Name} \"{page.Title}\"");
        }

        private static void Track(Page page)
        {
            if (Tracked.TryGetValue(page, out _))
            {
                return;
            }
            Tracked.Add(page, null);
            page.DescendantAdded += (s, e) => Render(e.Element);
            switch (page)
            {
                case NavigationPage navigation:
                    navigation.Pushed += (s, e) =>
                    {
                        var stack = navigation.Navigation.NavigationStack;
                        if (stack.Count > 1)
                        {
                            ((IPageController)stack[stack.Count - 2]).SendDisappearing();
                        }
                        Appear(e.Page);
                    };
                    navigation.Popped += (s, e) => Returned(navigation, e.Page);
                    navigation.PoppedToRoot += (s, e) => Returned(navigation, e.Page);
                    break;
                case MasterDetailPage masterDetail:
                    masterDetail.PropertyChanging += (s, e) =>
                    {
                        if (e.PropertyName == nameof(MasterDetailPage.Detail) && masterDetail.Detail != null)
                        {
                            ((IPageController)masterDetail.Detail).SendDisappearing();
                        }
                    };
                    masterDetail.PropertyChanged += (s, e) =>
                    {
                        if (e.PropertyName == nameof(MasterDetailPage.Detail))
                        {
                            Appear(masterDetail.Detail);
                        }
                    };
                    break;
                case TabbedPage tabbed:
                    tabbed.CurrentPageChanged += (s, e) =>
                    {
                        foreach (var child in tabbed.Children.Where(c => c != tabbed.CurrentPage))
                        {
                            ((IPageController)child).SendDisappearing();
                        }
                        Appear(tabbed.CurrentPage);
                    };
                    break;
            }
        }

        private static void Returned(NavigationPage navigation, Page popped)
        {
            ((IPageController)popped).SendDisappearing();
            Appear(navigation.CurrentPage);
        }

        /// <summary>
        /// Marks the element and each element below it as shown, and creates the registered
        /// renderer of each that has none yet.
        /// </summary>
        public static void Render(Element element)
        {
            if (element is VisualElement visual && !Renderers.TryGetValue(visual, out _))
            {
                // As on Android, where each element shown has a native view: a page's pending
                // alerts go out then.
                visual.IsPlatformEnabled = true;
                var type = Registrar.Registered.GetHandlerType(visual.GetType());
                if (type != null && typeof(IVisualElementRenderer).IsAssignableFrom(type))
                {
                    var withContext = type.GetConstructor(new[] { typeof(Context) });
                    var renderer = (IVisualElementRenderer)(withContext != null
                        ? withContext.Invoke(new object[] { _context ?? global::Android.App.Application.Context })
                        : Activator.CreateInstance(type));
                    Renderers.Add(visual, renderer);
                    renderer.SetElement(visual);
                }
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Render(child);
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android.AppCompat
{
    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(Context context) : base(context)
        {
        }

        /// <summary>
        /// The control shows no selected item and opens no dialog on tap, unlike Xamarin.Forms'
        /// AppCompat PickerRenderer.
        /// </summary>
        protected override global::Android.Widget.EditText CreateNativeControl()
        {
            return new global::Android.Widget.EditText(Context);
        }
    }
}
