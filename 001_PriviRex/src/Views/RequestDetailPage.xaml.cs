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

            // Built first because the states and attachments tabs take their data from this page's
            // view model.
            var info = new ApplicationLogItemDetails(requestId);
            var item2 = new StatesListPage(info._requestDetailViewModel.RequestInfo.States.Value.States);
            var item3 = new AttachmentsPage(info._requestDetailViewModel.Attachments);
            item3.viewModel.RequestId = requestId;

            // Tabs appear in the order they are added.
            Children.Add(info);
            Children.Add(item2);
            Children.Add(item3);
        }
    }
}
