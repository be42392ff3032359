/*
 * Page that binds its XAML to a HistoryViewModel built from a supplied collection of
 * request-history entries, using its own navigation and an alert notifier tied to this page.
 */
using System;
using PriviRex.Basics;
using PriviRex.Helpers;
using DTO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StatesListPage : ContentPage
    {
        public ViewModels.HistoryViewModel _viewModel;
        /// <summary>
        /// Leaves BindingContext and _viewModel unset.
        /// </summary>
        public StatesListPage()
        {
            InitializeComponent();
        }

        public StatesListPage(ObservableRangeCollection<RequestHistoryModel> states)
        {
            var notifier = new DisplayAlertNotifier(this);
            // BindingContext is assigned before InitializeComponent, so the XAML bindings resolve
            // against the view model as the page loads.
            BindingContext = _viewModel = new ViewModels.HistoryViewModel(Navigation, notifier, states);
            InitializeComponent();
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
        }
    }
}
