/*
 * Connects a XAML authentication form to a binding source such as a view model, using bindable
 * properties. These properties carry an area list, validatable wrappers for the selected area, Xin
 * and SmsCode fields, validation and action commands, and observable display strings for a website
 * and support phone. After the control template is applied, the AreaPicker, Xin and SmsCode
 * template children are looked up by name, and their change events run the matching validation
 * command with a null parameter. A picker change also copies the chosen option into
 * SelectedArea.Value. The bound commands and SelectedArea must be set before the user edits these
 * controls.
 */
using System;
using System.Collections.ObjectModel;
using PriviRex.Basics;
using PriviRex.Models;
using PriviRex.Renderers;
using PriviRex.Validation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace PriviRex.ContentViews
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Authentication2 : ContentView
	{
        /// <summary>
        /// Defaults to false, while IsNotBusy defaults to true; the class never derives one from
        /// the other, so the binding source has to keep the pair opposite.
        /// </summary>
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create("IsBusy",
            typeof(bool),
            typeof(Authentication1),
            false,
            BindingMode.TwoWay);

        public static readonly BindableProperty IsNotBusyProperty = BindableProperty.Create("IsNotBusy",
            typeof(bool),
            typeof(Authentication1),
            true,
            BindingMode.TwoWay);

        /// <summary>
        /// Every property here is registered TwoWay, so a value assigned on the view is also pushed
        /// back to the bound source.
        /// </summary>
        public static readonly BindableProperty AreaCollectionProperty = BindableProperty.Create("AreaCollection",
            typeof(ObservableCollection<PickerOption>),
            typeof(Authentication2),
            null,
            BindingMode.TwoWay);

        /// <summary>
        /// The view only mutates Value on the bound wrapper and never replaces the object, so the
        /// binding source must supply a non-null instance.
        /// </summary>
        public static readonly BindableProperty SelectedAreaProperty = BindableProperty.Create("SelectedArea",
            typeof(ValidatableObject<PickerOption>),
            typeof(Authentication2),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty ValidateAreaCommandProperty = BindableProperty.Create("ValidateAreaCommand",
            typeof(Command),
            typeof(Authentication2),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty XinProperty = BindableProperty.Create("Xin",
            typeof(ValidatableObject<string>),
            typeof(Authentication2),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty ValidateXinCommandProperty = BindableProperty.Create("ValidateXinCommand",
            typeof(Command),
            typeof(Authentication2),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty SmsCodeProperty = BindableProperty.Create("SmsCode",
            typeof(ValidatableObject<string>),
            typeof(Authentication2),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty ValidateCodeCommandProperty = BindableProperty.Create("ValidateCodeCommand",
            typeof(Command),
            typeof(Authentication2),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty AuthinticateCommandProperty = BindableProperty.Create("AuthinticateCommand",
            typeof(Command),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty ShowAgreementCommandProperty = BindableProperty.Create("ShowAgreementCommand",
            typeof(Command),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty OpenWebsiteCommandProperty = BindableProperty.Create("OpenWebsiteCommand",
            typeof(Command),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty WebsiteProperty = BindableProperty.Create("Website",
            typeof(ObservableObject<string>),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public static readonly BindableProperty SupportServicePhoneProperty = BindableProperty.Create("SupportServicePhone",
            typeof(ObservableObject<string>),
            typeof(Authentication1),
            null,
            BindingMode.TwoWay);

        public bool IsBusy
        {
            get { return (bool)GetValue(IsBusyProperty); }
            set { SetValue(IsBusyProperty, value); }
        }

        public bool IsNotBusy
        {
            get { return (bool)GetValue(IsNotBusyProperty); }
            set { SetValue(IsNotBusyProperty, value); }
        }

        public ObservableCollection<PickerOption> AreaCollection
        {
            get { return (ObservableCollection<PickerOption>)GetValue(AreaCollectionProperty); }
            set { SetValue(AreaCollectionProperty, value); }
        }

        public ValidatableObject<PickerOption> SelectedArea
        {
            get { return (ValidatableObject<PickerOption>)GetValue(SelectedAreaProperty); }
            set { SetValue(SelectedAreaProperty, value); }
        }

        public Command ValidateAreaCommand
        {
            get { return (Command)GetValue(ValidateAreaCommandProperty); }
            set { SetValue(ValidateAreaCommandProperty, value); }
        }


        public ValidatableObject<string> Xin
        {
            get { return (ValidatableObject<string>)GetValue(XinProperty); }
            set { SetValue(XinProperty, value); }
        }

        public Command ValidateXinCommand
        {
            get { return (Command)GetValue(ValidateXinCommandProperty); }
            set { SetValue(ValidateXinCommandProperty, value); }
        }


        public ValidatableObject<string> SmsCode
        {
            get { return (ValidatableObject<string>)GetValue(SmsCodeProperty); }
            set { SetValue(SmsCodeProperty, value); }
        }

        public Command ValidateCodeCommand
        {
            get { return (Command)GetValue(ValidateCodeCommandProperty); }
            set { SetValue(ValidateCodeCommandProperty, value); }
        }


        public Command AuthinticateCommand
        {
            get { return (Command)GetValue(AuthinticateCommandProperty); }
            set { SetValue(AuthinticateCommandProperty, value); }
        }

        public Command ShowAgreementCommand
        {
            get { return (Command)GetValue(ShowAgreementCommandProperty); }
            set { SetValue(ShowAgreementCommandProperty, value); }
        }

        public Command OpenWebsiteCommand
        {
            get { return (Command)GetValue(OpenWebsiteCommandProperty); }
            set { SetValue(OpenWebsiteCommandProperty, value); }
        }

        public ObservableObject<string> Website
        {
            get { return (ObservableObject<string>)GetValue(WebsiteProperty); }
            set { SetValue(WebsiteProperty, value); }
        }

        public ObservableObject<string> SupportServicePhone
        {
            get { return (ObservableObject<string>)GetValue(SupportServicePhoneProperty); }
            set { SetValue(SupportServicePhoneProperty, value); }
        }


        public Authentication2 ()
		{
            InitializeComponent();
		}

        /// <summary>
        /// Handlers are attached here rather than in the constructor because template children
        /// exist only once a ControlTemplate is applied; if a named child is missing or has another
        /// type, that control simply gets no handler.
        /// </summary>
        protected override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            var areaPicker = GetTemplateChild("AreaPicker") as CustomPicker;
            if (areaPicker != null)
            {
                areaPicker.SelectedIndexChanged += Area_SelectedIndexChanged;
            }

            // The commands are read from the bindable properties each time an event fires, not
            // captured here, so a command rebound later is the one that runs.
            var xin = GetTemplateChild("Xin") as CustomEntry;
            if (xin != null)
            {
                // Validation runs on every keystroke, including when text is cleared to empty.
                xin.TextChanged += (sender, e) =>
                {
                    ValidateXinCommand.Execute(null);
                };
            }

            var smsCode = GetTemplateChild("SmsCode") as CustomEntry;
            if (smsCode != null)
            {
                smsCode.TextChanged += (sender, e) =>
                {
                    ValidateCodeCommand.Execute(null);
                };
            }
        }

        /// <summary>
        /// The validation command runs first, before SelectedArea.Value is updated, so at that
        /// moment the command sees the value from the previous selection.
        /// </summary>
        void Area_SelectedIndexChanged(object sender, EventArgs e)
        {
            ValidateAreaCommand.Execute(null);

            PickerOption selectedArea = ((Picker)sender).SelectedItem as PickerOption;
            // A selection that is cleared (SelectedIndex -1, SelectedItem null) or is not a
            // PickerOption returns early and leaves the previous SelectedArea.Value unchanged.
            if (selectedArea == null)
            {
                return;
            }

            SelectedArea.Value = selectedArea;
        }
    }
}
