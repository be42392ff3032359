/*
 * Builds the app's master-detail shell: the detail page sits inside a navigation stack, and the
 * master menu receives this page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : MasterDetailPage
    {
        public MainPage()
        {
            InitializeComponent();
            Detail = new NavigationPage(new MasterDetailPageDetail());
            Master = new MasterDetailPageMaster(this);
        }
    }
}
