using PriviRex.Converter;
using PriviRex.Localization;
using PriviRex.Model;
using PriviRex.Renderers;
using DTO.CustomModels;
using Plugin.Settings.Abstractions;
using Rg.Plugins.Popup.Extensions;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.Xaml.Internals;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyPage : ContentPage
    {
        
        public ApplyPage ()
		{
			InitializeComponent ();
		}

        private DataTemplate CreateSchoolTemplate()
        {
            return new DataTemplate(() =>
            {
                // Every cell built from this template shares the page's SchoolTapped handler, so
                // the handler has to work out which school was tapped from the cell itself rather
                // than from page state.
                var cell = new CustomViewCell();
                cell.Tapped += SchoolTapped;

                var layout = new StackLayout { Padding = new Thickness(10d) };
                // The cell is always created, but its content is hidden when the bound item's
                // IsSchool is false, so non-school items in the list show nothing.
                layout.SetBinding(VisualElement.IsVisibleProperty, "IsSchool");

                layout.Children.Add(CreateCaptionLabel("TitleName", 12d));
                layout.Children.Add(CreateValueLabel("Title", 14d, new Thickness(0d, 2d, 0d, 0d)));
                layout.Children.Add(CreateCaptionLabel("Address", 12d));
                layout.Children.Add(CreateValueLabel("Address", 14d, new Thickness(0d, 2d, 0d, 0d)));
                layout.Children.Add(CreateCaptionLabel("EducationLanguage", 12d));
                layout.Children.Add(CreateValueLabel("Languages"));
                layout.Children.Add(CreateCaptionLabel("WebSite", 12d));
                layout.Children.Add(CreateValueLabel("WebSite"));
                layout.Children.Add(CreateCaptionLabel("FreePlace"));
                layout.Children.Add(CreateValueLabel("FreePlace"));

                cell.View = layout;
                return cell;
            });
        }

        private Label CreateCaptionLabel(string translationKey, double? fontSize = null)
        {
            var label = new Label
            {
                TextColor = GetPrimaryColor(),
                Text = (string)((IMarkupExtension)new TranslateExtension { Text = translationKey }).ProvideValue(null)
            };
            if (fontSize.HasValue)
                label.FontSize = fontSize.Value;
            return label;
        }

        private Label CreateValueLabel(string bindingPath, double? fontSize = null, Thickness? margin = null)
        {
            var label = new Label { TextColor = GetPrimaryColor() };
            label.SetBinding(Label.TextProperty, bindingPath);
            if (fontSize.HasValue)
                label.FontSize = fontSize.Value;
            if (margin.HasValue)
                label.Margin = margin.Value;
            return label;
        }

        private Color GetPrimaryColor()
        {
            // A "Primary" colour defined in the page's own resources wins over the
            // application-wide one. If neither holds a Color under that key, the cast or lookup
            // throws.
            if (Resources != null && Resources.TryGetValue("Primary", out var value))
                return (Color)value;
            return (Color)Application.Current.Resources["Primary"];
        }
	}
}
