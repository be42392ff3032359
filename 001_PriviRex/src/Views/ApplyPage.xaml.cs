/*
 * Builds an application form page whose bindings all go to one request view model, and lists
 * schools with rows built in code rather than in XAML. Changing the picker asks the view model to
 * re-sort the schools and update diploma visibility. Tapping a row turns it gray and clears the
 * previously tapped row, which is tracked in one field. Label colors come from the "Primary"
 * resource, looked up on the page first and then on the application.
 */
using System;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Localization;
using PriviRex.Renderers;
using PriviRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyPage : ContentPage
    {
        private readonly CreateRequestViewModel _viewModel;
        /// <summary>
        /// The single row currently highlighted; it stays null until a tapped cell has a non-null
        /// View.
        /// </summary>
        private ViewCell lastTappedSchool;

        public ApplyPage()
        {
            // The view model is assigned before InitializeComponent, so XAML bindings resolve
            // against it from the start; it receives this page's Navigation and a notifier that
            // shows alerts on this page.
            BindingContext = _viewModel = new CreateRequestViewModel(Navigation, new DisplayAlertNotifier(this));

            InitializeComponent();

            _viewModel.ApplicantIin.Value = GlobalSettingsHelper.Instance.ApplicantXin;

            privilegeTypePicker.SelectedItem = _viewModel.SelectedPrivilage.Value;
            schoolsListView.ItemTemplate = CreateSchoolTemplate();
        }

        private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.SortSchoolByFilter();
            _viewModel.ChangeVisibilityOfDiploma();
        }

        private void SchoolTapped(object sender, EventArgs e)
        {
            if (lastTappedSchool != null)
            {
                lastTappedSchool.View.BackgroundColor = Color.Transparent;
            }
            var cell = (ViewCell)sender;
            // A cell with no View still clears the old highlight above, but it is neither grayed
            // nor remembered, so nothing stays highlighted.
            if (cell.View != null)
            {
                cell.View.BackgroundColor = Color.LightGray;
                lastTappedSchool = cell;
            }
        }

        private DataTemplate CreateSchoolTemplate()
        {
            return new DataTemplate(() =>
            {
                var cell = new CustomViewCell();
                // Each row created by the template subscribes its own cell, so sender in
                // SchoolTapped is always the row that was tapped.
                cell.Tapped += SchoolTapped;

                var layout = new StackLayout { Padding = new Thickness(10d) };
                // Rows whose IsSchool is false stay in the list but show no content.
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
            // Caption text is translated once, when the row is built, through TranslateExtension
            // with no service provider; value labels bind their text instead.
            var label = new Label
            {
                TextColor = GetPrimaryColor(),
                Text = (string)new TranslateExtension { Text = translationKey }.ProvideValue(null)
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
            // Page resources are checked first; the application fallback uses the indexer, and
            // both paths cast the stored value to Color.
            if (Resources != null && Resources.TryGetValue("Primary", out var value))
                return (Color)value;
            return (Color)Application.Current.Resources["Primary"];
        }
    }
}
