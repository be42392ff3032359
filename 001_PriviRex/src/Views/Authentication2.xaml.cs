using PriviRex.Helpers;
using PriviRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthinticationPage : ContentPage
    {
        readonly AuthinticationViewModel _viewModel;
        public AuthinticationPage(AuthinticationViewModel authViewModel)
        {
            BindingContext = _viewModel = authViewModel;
            // Creates Resources and Content, which the template lookup below needs.
            InitializeComponent();
            // Key must match a merged template such as "Authentication2Brilezo"; any other region
            // throws KeyNotFoundException.
            Content.ControlTemplate = (ControlTemplate)Resources[$"Authentication2{GlobalSettingsHelper.Instance.CurrentRegion}"];
        }
    }
}
