/*
 * Draws a MyWebView on Android and copies its ZoomInLevel into the web view's text zoom. This
 * happens when an element is first attached and again on every element property change, which also
 * turns the built-in zoom controls on.
 */
using Android.Content;
using PriviRex.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(MyWebView), typeof(PriviRex.Droid.Renderers.FormsIssue.Droid.MyWebViewRenderer))]
namespace PriviRex.Droid.Renderers.FormsIssue.Droid
{
    public class MyWebViewRenderer : WebViewRenderer
    {
        public MyWebViewRenderer(Context context) :
            base(context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<WebView> e)
        {
            base.OnElementChanged(e);
            // Only a first attachment is handled; replacing an old element or detaching leaves the
            // settings as they are.
            if (e.OldElement != null || this.Element == null)
                return;

            var webView = this.Element as MyWebView;
            this.Control.Settings.TextZoom = webView.ZoomInLevel;
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (this.Control != null)
            {
                // These settings are reapplied for every property change, not only a change to
                // ZoomInLevel, and before the base class handles the change.
                this.Control.Settings.BuiltInZoomControls = true;
                this.Control.Settings.DisplayZoomControls = true;
                var webView = this.Element as MyWebView;
                this.Control.Settings.TextZoom = webView.ZoomInLevel;
            }
            base.OnElementPropertyChanged(sender, e);
        }
    }
}
