/*
 * Draws CustomEntry controls on Android with a rounded, stroked background, 12 dp side padding,
 * colors for the disabled state and an optional no-suggestions flag. All of this is applied once,
 * when the native control is attached, and DpToPixels converts the density-independent sizes.
 */
using Android.Content;
using Android.Graphics.Drawables;
using PriviRex.Droid.Renderers;
using PriviRex.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

[assembly: ExportRenderer(typeof(CustomEntry), typeof(CustomEntryRenderer))]
namespace PriviRex.Droid.Renderers
{
    public class CustomEntryRenderer : EntryRenderer
    {
        public CustomEntryRenderer(Context context) : base(context)
        {

        }
        protected override void OnElementChanged(ElementChangedEventArgs<Entry> elementChangedEventArgs)
        {
            base.OnElementChanged(elementChangedEventArgs);

            // Control is null until the native EditText exists, so styling waits until then.
            if (Control != null)
            {
                // The cast holds because this renderer is exported only for CustomEntry.
                var customEntry = (CustomEntry)Element;

                if (Element.IsEnabled == true)
                {
                    Element.TextColor = Element.TextColor;
                    Element.BackgroundColor = Element.BackgroundColor;
                }
                else
                {
                    Element.TextColor = customEntry.DisabledTextColor;
                    Element.BackgroundColor = customEntry.DisabledBackgroundColor;
                }
                // OR-ing the flag keeps the existing input type bits and only adds no-suggestions.
                if (!customEntry.EnableAutofill)
                    Control.InputType |= Android.Text.InputTypes.TextFlagNoSuggestions;
                var gdDefault = new GradientDrawable();
                // The stroke width goes in unconverted, as pixels, while the corner radius below
                // is converted from dp.
                gdDefault.SetStroke(customEntry.BorderThickness, customEntry.BorderColor.ToAndroid());
                gdDefault.SetCornerRadius(DpToPixels(this.Context, System.Convert.ToSingle(customEntry.BorderRadius)));
                Control.SetBackground(gdDefault);
                Control.SetPadding((int)DpToPixels(Context, 12), Control.PaddingTop, (int)DpToPixels(Context, 12), Control.PaddingBottom);
            }
        }

        /// <summary>
        /// ApplyDimension scales by display density: 12 dp at density 2.0 gives 24.0 pixels.
        /// </summary>
        public static float DpToPixels(Context context, float valueInDp)
        {
            var metrics = context.Resources.DisplayMetrics;
            return Android.Util.TypedValue.ApplyDimension(Android.Util.ComplexUnitType.Dip, valueInDp, metrics);
        }
    }
}
