/*
 * Declares a tabbed page whose content comes entirely from its XAML, which InitializeComponent
 * loads.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SearchInQueueTabbedPage : TabbedPage
    {
        public SearchInQueueTabbedPage()
        {
            InitializeComponent();
        }
    }
}
