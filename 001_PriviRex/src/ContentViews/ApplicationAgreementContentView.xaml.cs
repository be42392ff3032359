/*
 * Templated control whose look comes from a control template. It exposes the applicant's
 * kindergarten and school choices, an agreement flag, the region name, and submit and cancel
 * commands as two-way bindable properties. It fills the template's agreement label once the
 * template is applied.
 */
using PriviRex.Helpers;
using PriviRex.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ContentViews
{
    /// <summary>
    /// The agreement shown before an application; the region's template draws it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationAgreement : ContentView
    {
        /// <summary>
        /// Each property defaults to two-way binding, so a template control bound to it, such as a
        /// switch, writes back to whatever the page bound here.
        /// </summary>
        public static readonly BindableProperty IsKindergartenProperty = BindableProperty.Create("IsKindergarten",
            typeof(bool),
            typeof(ApplicationAgreement),
            false,
            BindingMode.TwoWay);

        public bool IsKindergarten
        {
            get { return (bool)GetValue(IsKindergartenProperty); }
            set { SetValue(IsKindergartenProperty, value); }
        }

        public static readonly BindableProperty IsSchoolProperty = BindableProperty.Create("IsSchool",
            typeof(bool),
            typeof(ApplicationAgreement),
            false,
            BindingMode.TwoWay);

        public bool IsSchool
        {
            get { return (bool)GetValue(IsSchoolProperty); }
            set { SetValue(IsSchoolProperty, value); }
        }

        public static readonly BindableProperty RegionNameProperty = BindableProperty.Create("RegionName",
            typeof(string),
            typeof(ApplicationAgreement),
            null,
            BindingMode.TwoWay);

        public string RegionName
        {
            get { return (string)GetValue(RegionNameProperty); }
            set { SetValue(RegionNameProperty, value); }
        }

        public static readonly BindableProperty IsAgreedProperty = BindableProperty.Create("IsAgreed",
            typeof(bool),
            typeof(ApplicationAgreement),
            false,
            BindingMode.TwoWay);

        public bool IsAgreed
        {
            get { return (bool)GetValue(IsAgreedProperty); }
            set { SetValue(IsAgreedProperty, value); }
        }

        public static readonly BindableProperty SubmitCommandProperty = BindableProperty.Create("SubmitCommand",
            typeof(Command),
            typeof(ApplicationAgreement),
            null,
            BindingMode.TwoWay);

        /// <summary>
        /// SubmitCommand and CancelCommand are typed as Command, so a binding source must supply a
        /// Command, not just any ICommand.
        /// </summary>
        public Command SubmitCommand
        {
            get { return (Command)GetValue(SubmitCommandProperty); }
            set { SetValue(SubmitCommandProperty, value); }
        }

        public static readonly BindableProperty CancelCommandProperty = BindableProperty.Create("CancelCommand",
            typeof(Command),
            typeof(ApplicationAgreement),
            null,
            BindingMode.TwoWay);

        public Command CancelCommand
        {
            get { return (Command)GetValue(CancelCommandProperty); }
            set { SetValue(CancelCommandProperty, value); }
        }

        public ApplicationAgreement()
        {
            // Loads the XAML part; the template's children can be reached only later, in
            // OnApplyTemplate.
            InitializeComponent();
        }

        /// <summary>
        /// Fills the template's AgreementText label with the region's agreement in the current
        /// language, when the template has one.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            // The base call runs first, so GetTemplateChild sees the children of the newly applied
            // template.
            base.OnApplyTemplate();

            // The cast yields null when the template lacks this name or the child is not a Label;
            // the text is then left unset.
            var agreementText = GetTemplateChild("AgreementText") as Label;
            if (agreementText != null)
            {
                // The key joins "Agreement" with CurrentRegion's string form; a region with no
                // such resource gives null text. Resource.Culture chooses the language, as in
                // TranslateService.
                agreementText.Text = PriviRex.Resources.Agreement.Agreement.ResourceManager.GetString("Agreement" + GlobalSettingsHelper.Instance.CurrentRegion, Resource.Culture);
            }
        }
    }
}
