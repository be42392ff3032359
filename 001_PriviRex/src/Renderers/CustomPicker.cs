/*
 * A Picker subclass that adds bindable styling values and the text of its dialog's cancel button:
 * text and background colours for the enabled and disabled states, and the border colour,
 * thickness and radius. It draws nothing itself, so each value takes effect through a platform
 * renderer. Authentication1 finds an instance by name in its template and hooks its
 * SelectedIndexChanged.
 */
using Xamarin.Forms;

namespace PriviRex.Renderers
{
    /// <summary>
    /// Picker with a rounded border, colours for the enabled and disabled states and the text of
    /// its dialog's cancel button; the platform renderer draws them.
    /// </summary>
    public class CustomPicker : Picker
    {
        /// <summary>
        /// Enabled text defaults to black and disabled text to gray; both backgrounds default to
        /// transparent.
        /// </summary>
        public static readonly BindableProperty DefaultTextColorProperty =
            BindableProperty.Create(nameof(DefaultTextColor), typeof(Color), typeof(CustomPicker), Color.Black);

        public static readonly BindableProperty DefaultBackgroundColorProperty =
            BindableProperty.Create(nameof(DefaultBackgroundColor), typeof(Color), typeof(CustomPicker), Color.Transparent);

        public static readonly BindableProperty DisabledTextColorProperty =
            BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(CustomPicker), Color.Gray);

        public static readonly BindableProperty DisabledBackgroundColorProperty =
            BindableProperty.Create(nameof(DisabledBackgroundColor), typeof(Color), typeof(CustomPicker), Color.Transparent);

        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomPicker), Color.Gray);

        /// <summary>
        /// As in CustomEntry, thickness is a whole number with a default of 0, and radius is a
        /// double with a default of 5.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(CustomPicker), 0);

        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(CustomPicker), 5d);

        /// <summary>
        /// The default cancel text is a fixed English word, not a translated string; to follow the
        /// current language, a page can set it with the Translate markup extension.
        /// </summary>
        public static readonly BindableProperty CancelTextProperty =
            BindableProperty.Create(nameof(CancelText), typeof(string), typeof(CustomPicker), "Cancel");

        public Color DefaultTextColor
        {
            get { return (Color)GetValue(DefaultTextColorProperty); }
            // SetValue raises property-changed, so later changes reach bindings and any listening
            // renderer.
            set { SetValue(DefaultTextColorProperty, value); }
        }

        public Color DefaultBackgroundColor
        {
            get { return (Color)GetValue(DefaultBackgroundColorProperty); }
            set { SetValue(DefaultBackgroundColorProperty, value); }
        }

        public Color DisabledTextColor
        {
            get { return (Color)GetValue(DisabledTextColorProperty); }
            set { SetValue(DisabledTextColorProperty, value); }
        }

        public Color DisabledBackgroundColor
        {
            get { return (Color)GetValue(DisabledBackgroundColorProperty); }
            set { SetValue(DisabledBackgroundColorProperty, value); }
        }

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            set { SetValue(BorderColorProperty, value); }
        }

        public int BorderThickness
        {
            get { return (int)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }

        public double BorderRadius
        {
            get { return (double)GetValue(BorderRadiusProperty); }
            set { SetValue(BorderRadiusProperty, value); }
        }

        public string CancelText
        {
            // Setting null stores null; only a property that was never set falls back to the
            // default.
            get { return (string)GetValue(CancelTextProperty); }
            set { SetValue(CancelTextProperty, value); }
        }
    }
}
