/*
 * Agreement popup whose layout template depends on the current region. The two-argument
 * constructor gives its view model the navigation, an alert notifier bound to this page and the
 * parent master-detail page.
 */
using PriviRex.Resources;
using PriviRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AgreementPage : Rg.Plugins.Popup.Pages.PopupPage
    {
        public MasterDetailPage _page;
        AgreementViewModel _viewModel;
        /// <summary>
        /// Loads only the XAML, so no view model or region template is set.
        /// </summary>
        public AgreementPage()
        {
            InitializeComponent();
        }

        public AgreementPage(MasterDetailPage page, INavigation navigation)
        {
            _page = page;
            var notifier = new Basics.DisplayAlertNotifier(this);
            BindingContext = _viewModel = new AgreementViewModel(navigation, notifier);
            _viewModel.ParrentContextPage = page;
            // Runs before the template line, which reads Content that exists only once the XAML is
            // loaded.
            InitializeComponent();
            // устанавливаем шаблон контрола
            this.Content.ControlTemplate = (Resources["ApplicationAgreement" + Helpers.GlobalSettingsHelper.Instance.CurrentRegion] as ControlTemplate);
        }
    }
}
