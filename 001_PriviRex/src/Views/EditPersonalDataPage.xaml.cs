/*
 * Builds a personal-data editing page whose view model gets this page's navigation and an alert
 * notifier tied to the page.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviRex.ViewModels;
using PriviRex.Basics;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class EditPersonalDataPage : ContentPage
    {
        public PersonalDataViewModel _personalDataViewModel;

        public EditPersonalDataPage()
        {
            // Setting the binding context before InitializeComponent lets XAML bindings resolve
            // against the view model as soon as they are created.
            BindingContext = _personalDataViewModel =
                new PersonalDataViewModel(Navigation, new DisplayAlertNotifier(this));
            InitializeComponent();
        }
    }
}
