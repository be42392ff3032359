/*
 * Registers a renderer for every Xamarin.Forms Button on Android. Its one override only forwards
 * property changes to the base, so buttons render as the stock renderer draws them.
 */
using Android.Content;
using Android.Graphics.Drawables;
using PriviRex.Droid.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using PriviRex.Renderers;

[assembly: ExportRenderer(typeof(Button), typeof(CustomButtonRenderer))]
namespace PriviRex.Droid.Renderers
{
    public class CustomButtonRenderer : ButtonRenderer
    {
        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
        }

    }
}
