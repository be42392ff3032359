/*
 * Builds the page's compiled XAML layout, then binds it to a view model that receives this page's
 * navigation and an alert notifier built on this page.
 */
using PriviRex.Basics;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]

    public partial class ChangeContacts : ContentPage
    {
        public ChangeContacts()
        {

            InitializeComponent();

            BindingContext = new ChangeContactsViewModel(Navigation,new DisplayAlertNotifier(this));
        }



    }

}
