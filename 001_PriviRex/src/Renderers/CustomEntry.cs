/*
 * An Entry subclass that adds bindable styling values and an autofill switch: border colour,
 * thickness and radius, and colours for the disabled state. It draws nothing itself, so each value
 * takes effect only through a platform renderer that reads it.
 */
using Xamarin.Forms;

namespace PriviRex.Renderers
{
    /// <summary>
    /// Entry with a rounded border, colours for the disabled state and a switch for suggestions;
    /// the platform renderer draws them.
    /// </summary>
    public class CustomEntry : Entry
    {
        /// <summary>
        /// The defaults are a gray border, zero thickness, a radius of 5, gray disabled text on a
        /// transparent background, and autofill on.
        /// </summary>
        public static readonly BindableProperty BorderColorProperty =
            BindableProperty.Create(nameof(BorderColor), typeof(Color), typeof(CustomEntry), Color.Gray);

        /// <summary>
        /// Thickness is an int while radius is a double, so XAML values for thickness must be whole
        /// numbers.
        /// </summary>
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(CustomEntry), 0);

        public static readonly BindableProperty BorderRadiusProperty =
            BindableProperty.Create(nameof(BorderRadius), typeof(double), typeof(CustomEntry), 5d);

        public static readonly BindableProperty DisabledTextColorProperty =
            BindableProperty.Create(nameof(DisabledTextColor), typeof(Color), typeof(CustomEntry), Color.Gray);

        public static readonly BindableProperty DisabledBackgroundColorProperty =
            BindableProperty.Create(nameof(DisabledBackgroundColor), typeof(Color), typeof(CustomEntry), Color.Transparent);

        /// <summary>
        /// Defaults to true, so suggestions stay on unless a page sets this to false.
        /// </summary>
        public static readonly BindableProperty EnableAutofillProperty =
            BindableProperty.Create(nameof(EnableAutofill), typeof(bool), typeof(CustomEntry), true);

        public Color BorderColor
        {
            get { return (Color)GetValue(BorderColorProperty); }
            // SetValue raises property-changed for the bindable property, so bindings and a
            // listening renderer see changes made after creation.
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

        public bool EnableAutofill
        {
            get { return (bool)GetValue(EnableAutofillProperty); }
            set { SetValue(EnableAutofillProperty, value); }
        }
    }
}
