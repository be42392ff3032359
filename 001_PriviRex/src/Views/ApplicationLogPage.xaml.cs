/*
 * Lists past applications and opens a detail page for the tapped one. The constructor binds the
 * list once, to kindergarten or school applications, based on the view model's flag. Selecting an
 * item reads its id, pushes a detail page for it, and then clears the selection.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviRex.ViewModels.RequestHistory;
using PriviRex.Helpers;
using PriviRex.Basics;
using DTO.Responses;
using PriviRex.Models;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ApplicationLogPage : ContentPage
	{
        int ApplicationLogRequestId;

        public RequestsHistoryViewModel _viewModel;

        public ApplicationLogPage()
        {
            InitializeComponent();
            BindingContext = _viewModel = new RequestsHistoryViewModel(Navigation,new DisplayAlertNotifier(this));

            if (_viewModel.IsKindergarten)
                ApplicationLogListView.ItemsSource = _viewModel.KindergartenApplications;
            else
                ApplicationLogListView.ItemsSource = _viewModel.SchoolApplications;
        }

        async void ApplicationLogListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The global kindergarten setting decides the item type. An item of the other type
            // casts to null, so no page is pushed.
            int? selectedId = (GlobalSettingsHelper.Instance.IsKindergarten)? (e.SelectedItem as ApplicationLogItem)?.Id : (e.SelectedItem as SchoolHistory)?.Id;
            // Clearing the selection below raises this handler again with a null item. This check
            // makes that second call do nothing.
            if (selectedId != null)
            {
                ApplicationLogRequestId = selectedId.Value;
                await Navigation.PushAsync(new RequestDetailPage(ApplicationLogRequestId));
            }
            //Deselect Item
            ApplicationLogListView.SelectedItem = null;
        }
    }
}
