/*
 * Code-behind for a XAML page that builds a SearchByXin view model from the page's navigation and
 * an alert notifier wrapping this page.
 */
using PriviRex.Basics;
using PriviRex.ViewModels.SearchInQueue;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views.SearchInQueue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ByXin : ContentPage
    {
        private SearchByXin _viewModel;

        public ByXin()
        {
            var notifier = new DisplayAlertNotifier(this);

            // The binding context is set before InitializeComponent, so the elements the XAML
            // creates inherit the view model as soon as they exist.
            BindingContext = _viewModel = new SearchByXin(Navigation, notifier);

            InitializeComponent();
        }
    }
}
