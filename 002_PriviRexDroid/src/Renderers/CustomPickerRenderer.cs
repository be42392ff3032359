/*
 * Draws a CustomPicker on Android as a padded control with a rounded border, and opens an
 * AlertDialog listing the picker's items when it is tapped. OnElementChanged styles the control
 * and hooks the click handler. OnElementPropertyChanged reapplies the enabled or disabled colours
 * after each property change. The click handler builds the dialog and writes the chosen index and
 * the focus state back to the element through SetValueFromRenderer. When the dialog is dismissed,
 * the handler clears focus and the dialog field.
 */
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using PriviRex.Renderers;
using System;
using System.Linq;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms.Platform.Android.AppCompat;

[assembly: Xamarin.Forms.ExportRenderer(typeof(CustomPicker), typeof(PriviRex.Droid.Renderers.CustomPickerRenderer))]

namespace PriviRex.Droid.Renderers
{
    public class CustomPickerRenderer : Xamarin.Forms.Platform.Android.AppCompat.PickerRenderer
    {
        /// <summary>
        /// The open dialog. ControlClick sets it, and the dialog's dismiss handler resets it to
        /// null.
        /// </summary>
        AlertDialog dialog;

        /// <summary>
        /// Kept so that the AlertDialog.Builder in ControlClick has an Android context to build on.
        /// </summary>
        Context context;

        public CustomPickerRenderer(Android.Content.Context context) : base(context)
        {
            this.context = context;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            if (Control == null)
            {
                return;
            }

            if (Element is CustomPicker view)
            {
                UpdateElementStyle(view);

                // The stroke width is passed as raw pixels, while BorderRadius is converted from
                // dp; for example, a radius of 8 at density 2 becomes 16 pixels.
                var gd = new GradientDrawable();
                gd.SetStroke(view.BorderThickness, view.BorderColor.ToAndroid());
                gd.SetCornerRadius(DpToPixels(Context, Convert.ToSingle(view.BorderRadius)));
                Control.SetBackground(gd);

                // Only the left and right padding change to 12 dp; top and bottom keep their
                // current values.
                Control.SetPadding((int)DpToPixels(Context, 12), Control.PaddingTop, (int)DpToPixels(Context, 12), Control.PaddingBottom);

                // Removed first, so a renderer that gets a new element keeps one handler; it is
                // removed again in Dispose.
                Control.Click -= ControlClick;
                Control.Click += ControlClick;
            }
        }

        protected override void Dispose(bool disposing)
        {
            Control.Click -= ControlClick;

            base.Dispose(disposing);
        }

        private void ControlClick(object sender, EventArgs e)
        {
            // The cast holds because OnElementChanged hooks this handler only when the element is
            // a CustomPicker.
            var model = (CustomPicker)this.Element;

            using (var builder = new AlertDialog.Builder(context))
            {
                builder.SetTitle(model.Title ?? "");
                // The items are copied when the picker is tapped, so the dialog shows the items
                // present at that moment.
                var items = model.Items.ToArray();
                // The position of the tapped row, args.Which, is written directly as
                // SelectedIndex, so the dialog rows and the picker indexes match one to one.
                builder
                    .SetItems(items, (s, args) =>
                    {
                        ((Xamarin.Forms.IElementController)model).SetValueFromRenderer(Xamarin.Forms.Picker.SelectedIndexProperty, args.Which);
                    });
                // The Cancel handler does nothing itself; closing the dialog still runs the
                // dismiss handler below.
                builder.SetNegativeButton(model.CancelText, (o, c) => { });

                ((Xamarin.Forms.IElementController)this.Element).SetValueFromRenderer(Xamarin.Forms.VisualElement.IsFocusedPropertyKey, true);
                // Focus is set to true just before the dialog is created, and the dismiss handler
                // sets it back to false.
                dialog = builder.Create();
            }

            // A touch outside the dialog cancels it, which also raises DismissEvent.
            dialog.SetCanceledOnTouchOutside(true);
            // This runs after an item choice, Cancel or an outside touch. It clears focus,
            // disposes the dialog and nulls the field, so the next tap builds a new dialog.
            dialog.DismissEvent += (s, args) =>
            {
                ((Xamarin.Forms.IElementController)Element)?.SetValueFromRenderer(Xamarin.Forms.VisualElement.IsFocusedPropertyKey, false);
                dialog.Dispose();
                dialog = null;
            };

            dialog.Show();

            // The negative button is looked up only after Show, and its text is then set to gray.
            dialog.GetButton((int)DialogButtonType.Negative).SetTextColor(Xamarin.Forms.Color.Gray.ToAndroid());
        }

        protected override void OnElementPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);

            if (Control == null)
            {
                return;
            }

            if (Element is CustomPicker view)
                UpdateElementStyle(view);
        }

        private void UpdateElementStyle(CustomPicker view)
        {
            // The colours are written onto the element itself, so a change of IsEnabled to false
            // brings in the disabled colours on the next property change.
            if (view.IsEnabled)
            {
                view.TextColor = view.DefaultTextColor;
                view.BackgroundColor = view.DefaultBackgroundColor;
            }
            else
            {
                view.TextColor = view.DisabledTextColor;
                view.BackgroundColor = view.DisabledBackgroundColor;
            }
        }

        /// <summary>
        /// Scales by the display density; for example, 12 dp at density 3 gives 36 pixels.
        /// </summary>
        public static float DpToPixels(Context context, float valueInDp)
        {
            DisplayMetrics metrics = context.Resources.DisplayMetrics;
            return TypedValue.ApplyDimension(ComplexUnitType.Dip, valueInDp, metrics);
        }
    }
}
