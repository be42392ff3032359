/*
 * Page code-behind that builds a SearchByFio view model from the page's navigation and an alert
 * notifier, makes it the binding context, applies the configured culture to the current thread,
 * then loads the XAML.
 */
using System.Globalization;
using System.Threading;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.ViewModels.SearchInQueue;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views.SearchInQueue
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ByFio : ContentPage
    {
        private SearchByFio _viewModel;

        public ByFio()
        {
            var notifier = new DisplayAlertNotifier(this);
            BindingContext = _viewModel = new SearchByFio(Navigation, notifier);
            // Set before InitializeComponent, so values formatted while the XAML loads use this
            // culture.
            Thread.CurrentThread.CurrentCulture = new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);
            Thread.CurrentThread.CurrentUICulture = new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);

            InitializeComponent();
        }
    }
}
