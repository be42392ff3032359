/*
 * Code-behind for a page where a privilege is chosen for a request. The requestId constructor
 * creates the view model with this page's navigation and an alert notifier, binds it, and shows
 * the view model's selected privilege in the picker. Picker changes write back to that value, and
 * Cancel pops the page inside the view model's BusyExecute.
 */
using PriviRex.Basics;
using PriviRex.ViewModels;
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePrivilegePage : ContentPage
    {

        ChangePrivilageViewModel _viewModel;

        /// <summary>
        /// Only loads the XAML, and _viewModel stays null, so the handlers and SetPrivilage depend
        /// on the requestId constructor.
        /// </summary>
        public ChangePrivilegePage()
        {
            InitializeComponent();
        }

        public ChangePrivilegePage(int requestId)
        {
            InitializeComponent();
            
            var notifier = new DisplayAlertNotifier(this);
            _viewModel = new ChangePrivilageViewModel(Navigation, notifier);

            
            _viewModel.RequestId = requestId;
        
            BindingContext = _viewModel;
            // Runs after binding, so the picker opens on the view model's current selection.
            _privilagePicker.SelectedItem = _viewModel.SelectedPrivilage.Value;

        }

        protected async override void OnAppearing()
        {
            base.OnAppearing();
            
        }

        private void PrivilegeTypePicker_SelectedIndexChanged(object sender, EventArgs e)
        {
            var privilagePicker = (Picker)sender;
            var selectedPrivilage = privilagePicker.SelectedItem as BasicPickerModel;
            // A cleared selection or an item that is not a BasicPickerModel gives null, and the
            // stored value is left unchanged.
            if (selectedPrivilage != null)
            {
                _viewModel.SelectedPrivilage.Value = selectedPrivilage;
            }
        }

        private async void Cancel_Btn_Clicked(object sender, EventArgs e)
        {
            await _viewModel.BusyExecute(async () =>
            {
                await Navigation.PopAsync(true);
            });
        }

        /// <summary>
        /// Writes into _viewModel, so it needs a page built with a requestId.
        /// </summary>
        public void SetPrivilage(Validation.ValidatableObject<string> currentPrivilage)
        {
            _viewModel.CurrentPrivilage = currentPrivilage;
        }
    }
}
