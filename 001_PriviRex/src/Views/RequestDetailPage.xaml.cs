/*
 * Shows one request as a tabbed page of details, states and attachments, with the tabs appearing
 * in the order they are added.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RequestDetailPage : TabbedPage
    {
        public RequestDetailPage()
        {
            InitializeComponent();
        }

        public RequestDetailPage(int requestId)
        {
            InitializeComponent();

            var detailsPage = new ApplicationLogItemDetails(requestId);
            // The states and attachments tabs take their data from the details page's view model,
            // so the details page must be built first.
            var statesPage = new StatesListPage(detailsPage._requestDetailViewModel.RequestInfo.States.Value.States);
            var attachmentsPage = new AttachmentsPage(detailsPage._requestDetailViewModel.Attachments);
            attachmentsPage.viewModel.RequestId = requestId;

            Children.Add(detailsPage);
            Children.Add(statesPage);
            Children.Add(attachmentsPage);
        }
    }
}
