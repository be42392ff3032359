/*
 * Side menu as a templated control. The applicant's name and phone and four menu commands (select
 * service, edit personal data, change language and log out) are two-way bindable properties, and
 * the control template draws and binds them. No code here reacts to them.
 */
using PriviRex.Basics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ContentViews
{
    /// <summary>
    /// Side menu: the applicant's name and phone and the menu commands; the region's template draws it.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SideMenu : ContentView
    {
        /// <summary>
        /// Wrapped in ObservableObject&lt;string&gt;, so a source can update the name or phone
        /// through Value after binding without replacing the object.
        /// </summary>
        public static readonly BindableProperty FullNameProperty = BindableProperty.Create("FullName",
            typeof(ObservableObject<string>),
            typeof(SideMenu),
            null,
            BindingMode.TwoWay);

        public ObservableObject<string> FullName
        {
            get { return (ObservableObject<string>)GetValue(FullNameProperty); }
            set { SetValue(FullNameProperty, value); }
        }

        /// <summary>
        /// Defaults to null, so a template binding to Phone.Value shows nothing until a source sets
        /// the property.
        /// </summary>
        public static readonly BindableProperty PhoneProperty = BindableProperty.Create("Phone",
            typeof(ObservableObject<string>),
            typeof(SideMenu),
            null,
            BindingMode.TwoWay);

        public ObservableObject<string> Phone
        {
            get { return (ObservableObject<string>)GetValue(PhoneProperty); }
            set { SetValue(PhoneProperty, value); }
        }

        /// <summary>
        /// Typed as Command rather than ICommand, so the bound source must supply a Command. With
        /// the default null, a template button bound to it does nothing when tapped.
        /// </summary>
        public static readonly BindableProperty SelectServiceCommandProperty = BindableProperty.Create("SelectServiceCommand",
            typeof(Command),
            typeof(SideMenu),
            null,
            BindingMode.TwoWay);

        public Command SelectServiceCommand
        {
            get { return (Command)GetValue(SelectServiceCommandProperty); }
            set { SetValue(SelectServiceCommandProperty, value); }
        }

        public static readonly BindableProperty EditPersonalDataCommandProperty = BindableProperty.Create("EditPersonalDataCommand",
            typeof(Command),
            typeof(SideMenu),
            null,
            BindingMode.TwoWay);

        public Command EditPersonalDataCommand
        {
            get { return (Command)GetValue(EditPersonalDataCommandProperty); }
            set { SetValue(EditPersonalDataCommandProperty, value); }
        }

        public static readonly BindableProperty ChangeLanguageCommandProperty = BindableProperty.Create("ChangeLanguageCommand",
            typeof(Command),
            typeof(SideMenu),
            null,
            BindingMode.TwoWay);

        public Command ChangeLanguageCommand
        {
            get { return (Command)GetValue(ChangeLanguageCommandProperty); }
            set { SetValue(ChangeLanguageCommandProperty, value); }
        }

        public static readonly BindableProperty LogOutCommandProperty = BindableProperty.Create("LogOutCommand",
            typeof(Command),
            typeof(SideMenu),
            null,
            BindingMode.TwoWay);

        public Command LogOutCommand
        {
            get { return (Command)GetValue(LogOutCommandProperty); }
            set { SetValue(LogOutCommandProperty, value); }
        }

        public SideMenu()
        {
            // Loads the XAML part; this class looks up none of the template's controls in code.
            InitializeComponent();
        }
    }
}
