using Xamarin.Forms;

namespace PriviRex.Renderers
{
    /// <summary>
    /// Date picker with a border of the given thickness.
    /// </summary>
    public class CustomDatePicker : DatePicker
    {
        public static readonly BindableProperty BorderThicknessProperty =
            BindableProperty.Create(nameof(BorderThickness), typeof(int), typeof(CustomDatePicker), 0);

        public int BorderThickness
        {
            get { return (int)GetValue(BorderThicknessProperty); }
            set { SetValue(BorderThicknessProperty, value); }
        }
    }

    public class CustomViewCell : ViewCell
    {
    }

    /// <summary>
    /// Button that carries the id of what it stands for.
    /// </summary>
    public class CustomButton : Button
    {
        public string Guid { get; set; }
    }

    /// <summary>
    /// Web view whose text zoom, in percent, the platform renderer applies.
    /// </summary>
    public class MyWebView : WebView
    {
        public static readonly BindableProperty ZoomInLevelProperty =
            BindableProperty.Create(nameof(ZoomInLevel), typeof(int), typeof(MyWebView), 100);

        public int ZoomInLevel
        {
            get { return (int)GetValue(ZoomInLevelProperty); }
            set { SetValue(ZoomInLevelProperty, value); }
        }
    }
}
