/*
 * Builds a Xamarin.Forms page with no navigation bar, binds it to an authentication view model
 * that reports through alert dialogs, applies a region-specific control template, and loads region
 * info on every appearance.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SendSmsCodePage : ContentPage
    {
        private readonly ViewModels.AuthinticationViewModel _viewModel;

        public SendSmsCodePage()
        {
            NavigationPage.SetHasNavigationBar(this, false);

            var notifier = new Basics.DisplayAlertNotifier(this);
            BindingContext = _viewModel = new ViewModels.AuthinticationViewModel(Navigation, notifier);

            InitializeComponent();

            // Runs after InitializeComponent, which populates Content and Resources; the key joins
            // a fixed prefix with the current region, so each region needs its own template.
            Content.ControlTemplate =
                (ControlTemplate)Resources["Authentication1" + Helpers.GlobalSettingsHelper.Instance.CurrentRegion];
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();

            // Runs on each appearance, not only the first.
            await _viewModel.GetRegionInfo();
        }
    }
}
