/*
 * First sign-in screen as a templated control. It carries the language choices, the phone field,
 * the website and support contacts, and the command for each step as two-way bindable properties,
 * and leaves the look to the control template. Once the template is applied, it hooks two of the
 * template's controls. A language pick then calls the bound change-language command, and every
 * phone edit calls the validate-phone command, without the template binding them.
 */
using System.Collections.ObjectModel;
using PriviRex.Basics;
using PriviRex.Models;
using PriviRex.Renderers;
using PriviRex.Validation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ContentViews
{
    /// <summary>
    /// First sign-in page: language, phone and the SMS code request; the region's template draws it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Authentication1 : ContentView
    {
        /// <summary>
        /// IsBusy and IsNotBusy are separate properties here, defaulting to false and true. Nothing
        /// in this class keeps them opposite, so both should be bound to a source that does, such
        /// as BaseViewModel.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy",
            typeof(bool),
            typeof(Authentication1),
            false,
            BindingMode.TwoWay);

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public static readonly BindableProperty IsNotBusyProperty = BindableProperty.Create("IsNotBusy",
            typeof(bool),
            typeof(Authentication1),
            true,
            BindingMode.TwoWay);

        public bool IsNotBusy
        {
            get { return (bool)GetValue(IsNotBusyProperty); }
            set { SetValue(IsNotBusyProperty, value); }
        }

        public static readonly BindableProperty LanguagesProperty = BindableProperty.Create("Languages",
            typeof(ObservableCollection<PickerOption>),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public ObservableCollection<PickerOption> Languages
        {
            get { return (ObservableCollection<PickerOption>)GetValue(LanguagesProperty); }
            set { SetValue(LanguagesProperty, value); }
        }

        /// <summary>
        /// Wrapped in ObservableObject, so a source can change the pick through Value, with
        /// notification, without replacing the bound object.
        /// </summary>
        public static readonly BindableProperty CurrentLanguageProperty = BindableProperty.Create("CurrentLanguage",
            typeof(ObservableObject<PickerOption>),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public ObservableObject<PickerOption> CurrentLanguage
        {
            get { return (ObservableObject<PickerOption>)GetValue(CurrentLanguageProperty); }
            set { SetValue(CurrentLanguageProperty, value); }
        }

        public static readonly BindableProperty ChangeLanguageCommandProperty = BindableProperty.Create("ChangeLanguageCommand",
            typeof(Command),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public Command ChangeLanguageCommand
        {
            get { return (Command)GetValue(ChangeLanguageCommandProperty); }
            set { SetValue(ChangeLanguageCommandProperty, value); }
        }

        public static readonly BindableProperty ShowAgreementCommandProperty = BindableProperty.Create("ShowAgreementCommand",
            typeof(Command),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public Command ShowAgreementCommand
        {
            get { return (Command)GetValue(ShowAgreementCommandProperty); }
            set { SetValue(ShowAgreementCommandProperty, value); }
        }

        /// <summary>
        /// The whole ValidatableObject&lt;string&gt; is bound here, not a bare string.
        /// </summary>
        public static readonly BindableProperty PhoneProperty = BindableProperty.Create("Phone",
            typeof(ValidatableObject<string>),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public ValidatableObject<string> Phone
        {
            get { return (ValidatableObject<string>)GetValue(PhoneProperty); }
            set { SetValue(PhoneProperty, value); }
        }

        /// <summary>
        /// The commands are typed as Command, so a source must supply a Command, not just any
        /// ICommand.
        /// </summary>
        public static readonly BindableProperty ValidatePhoneNumberCommandProperty = BindableProperty.Create("ValidatePhoneNumberCommand",
            typeof(Command),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public Command ValidatePhoneNumberCommand
        {
            get { return (Command)GetValue(ValidatePhoneNumberCommandProperty); }
            set { SetValue(ValidatePhoneNumberCommandProperty, value); }
        }

        public static readonly BindableProperty SendSmsCodeCommandProperty = BindableProperty.Create("SendSmsCodeCommand",
            typeof(Command),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public Command SendSmsCodeCommand
        {
            get { return (Command)GetValue(SendSmsCodeCommandProperty); }
            set { SetValue(SendSmsCodeCommandProperty, value); }
        }

        /// <summary>
        /// Website and SupportServicePhone are also ObservableObject&lt;string&gt;, so their text
        /// can change through Value after binding.
        /// </summary>
        public static readonly BindableProperty WebsiteProperty = BindableProperty.Create("Website",
            typeof(ObservableObject<string>),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public ObservableObject<string> Website
        {
            get { return (ObservableObject<string>)GetValue(WebsiteProperty); }
            set { SetValue(WebsiteProperty, value); }
        }

        public static readonly BindableProperty OpenWebsiteCommandProperty = BindableProperty.Create("OpenWebsiteCommand",
            typeof(Command),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public Command OpenWebsiteCommand
        {
            get { return (Command)GetValue(OpenWebsiteCommandProperty); }
            set { SetValue(OpenWebsiteCommandProperty, value); }
        }

        public static readonly BindableProperty SupportServicePhoneProperty = BindableProperty.Create("SupportServicePhone",
            typeof(ObservableObject<string>),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public ObservableObject<string> SupportServicePhone
        {
            get { return (ObservableObject<string>)GetValue(SupportServicePhoneProperty); }
            set { SetValue(SupportServicePhoneProperty, value); }
        }

        public Authentication1()
        {
            // Template children exist only after the template is applied; they are reached in
            // OnApplyTemplate below.
            InitializeComponent();
        }

        /// <summary>
        /// Hooks the template's language picker and phone entry, when the template has them.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            // The base call runs first, so GetTemplateChild looks in the newly applied template.
            base.OnApplyTemplate();

            // The as-cast gives null when the template lacks this name or uses another type, and
            // that control is then left unhooked.
            var languagePicker = GetTemplateChild("LanguagePicker") as CustomPicker;
            if (languagePicker != null)
            {
                // SelectedIndexChanged also fires when the index changes in code, for example
                // through a bound SelectedIndex, so the command runs then too. The handlers are
                // anonymous and are never removed.
                languagePicker.SelectedIndexChanged += (sender, e) =>
                {
                    // Execute runs with a null parameter and without checking CanExecute; ?. skips
                    // an unbound command.
                    ChangeLanguageCommand?.Execute(null);
                };
            }

            var phone = GetTemplateChild("PhoneEntry") as CustomEntry;
            if (phone != null)
            {
                // Fires on every keystroke and on text changes made in code, for example by a mask
                // behaviour, so validation runs after each one.
                phone.TextChanged += (sender, e) =>
                {
                    ValidatePhoneNumberCommand?.Execute(null);
                };
            }
        }
    }
}
