/*
 * Shows the details of one request and starts the actions that can be taken on it. The constructor
 * that takes a request id creates the view model, binds it and starts loading that request's info.
 * It also reloads the info whenever the App sends a privilege-change message. Each button handler
 * opens another page or popup, passing the request id or data the view model has already loaded.
 * The parameterless constructor resolves the REST client and builds the UI, but it creates no view
 * model and sets no request id.
 */
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Views.Dialogs;
using Rg.Plugins.Popup.Services;
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplicationLogItemDetails : ContentPage
    {
        private readonly IRestClient _restClient;
        private HttpClient client;
        private int requestId;
        private long regionId;

        public ViewModels.RequestDetailViewModel _requestDetailViewModel;


        public ApplicationLogItemDetails()
        {
            _restClient = DependencyService.Resolve<IRestClient>();
            InitializeComponent();
        }

        public ApplicationLogItemDetails(int requestId)
        {
            client = new HttpClient();
            var notifier = new DisplayAlertNotifier(this);
            // The view model is bound before InitializeComponent, so the XAML bindings attach to
            // it as soon as they are created.
            BindingContext = _requestDetailViewModel = new ViewModels.RequestDetailViewModel(Navigation, notifier);
            this.requestId = requestId;
            // Init is not awaited, so loading starts before the XAML is built and runs alongside
            // it.
            Init();
            InitializeComponent();
            _restClient = DependencyService.Resolve<IRestClient>();
            regionId = GlobalSettingsHelper.Instance.ApplicantRegionId;
            // Every "OnPrivelegeChanged" message sent from the App instance reloads this request's
            // details. The page itself is the subscriber, which the messaging center holds weakly,
            // so a closed page is not kept for it.
            MessagingCenter.Subscribe<App>(this, "OnPrivelegeChanged", sender => { OnPrivelegeChanged(); }, null);
        }

        public async Task OnPrivelegeChanged()
        {
            Init();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
        /// <summary>
        /// Because this is async void, callers cannot wait for it to finish. Each call starts a new
        /// load for the stored request id.
        /// </summary>
        private async void Init()
        {
            await _requestDetailViewModel.LoadInfo(requestId);
        }

        private async void ApproveInterest_Clicked(object sender, EventArgs e)
        {
            _requestDetailViewModel.ApproveInterest(requestId);
        }

        private async void ChooseKindergarten_Clicked(object sender, EventArgs e)
        {
            // The popup takes the view model's RequestId and Actions, not the page's own requestId
            // field.
            await PopupNavigation.Instance.PushAsync(new KindergartenSelectionModal(_requestDetailViewModel.RequestId, _requestDetailViewModel.Actions));
        }

        private async void ViewStatesButton_Clicked(object sender, EventArgs e)
        {
            await _requestDetailViewModel.BusyExecute<Task>(async () =>
            {
                // RequestInfo and its States value must already be loaded, because both are
                // dereferenced here.
                await Navigation.PushModalAsync(new StatesListPage(_requestDetailViewModel.RequestInfo.States.Value.States));
            });
        }

        private async void ChangePrivilege_Clicked(object sender, EventArgs e)
        {
            await _requestDetailViewModel.BusyExecute<Task>(async () =>
            {
                var changePrivilegePage = new ChangePrivilegePage(requestId);
                // The new page is given the child's current privilege type before it is pushed.
                changePrivilegePage.SetPrivilage(_requestDetailViewModel.ChildInfo.PrivilageType);
                await Navigation.PushAsync(changePrivilegePage);
            });
        }

        private void Attachments_Clicked(object sender, EventArgs e)
        {
            var attachmentsPage = new AttachmentsPage(_requestDetailViewModel.Attachments);
            // The request id is set on the attachments page's view model after the page is
            // constructed. The modal push is not awaited.
            attachmentsPage.viewModel.RequestId = requestId;
            Navigation.PushModalAsync(attachmentsPage);
        }
    }
}
