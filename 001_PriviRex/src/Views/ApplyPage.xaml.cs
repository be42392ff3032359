using System;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Interfaces;
using PriviRex.ViewModels;
using PriviRex.Views.Popup;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyPage : ContentPage
    {
        private readonly CreateRequestViewModel _viewModel;
        /// <summary>
        /// Holds the only highlighted cell so a later tap can reset its background; stays null
        /// until a tapped cell has a view.
        /// </summary>
        private ViewCell lastTappedSchool;

        public ApplyPage()
        {
            // The view model is created before InitializeComponent so XAML bindings resolve
            // against it on first load.
            BindingContext = _viewModel = new CreateRequestViewModel(Navigation, new DisplayAlertNotifier(this));

            InitializeComponent();

            _viewModel.ApplicantIin.Value = GlobalSettingsHelper.Instance.ApplicantXin;

            // Sets the picker from the view model's current privilege, since the picker does not
            // read it on its own.
            privilegeTypePicker.SelectedItem = _viewModel.SelectedPrivilage.Value;
        }

        private void Picker_OnSelectedIndexChanged(object sender, EventArgs e)
        {
            _viewModel.SortSchoolByFilter();
            _viewModel.ChangeVisibilityOfDiploma();
        }

        private void SchoolTapped(object sender, EventArgs e)
        {
            if (lastTappedSchool != null)
            {
                lastTappedSchool.View.BackgroundColor = Color.Transparent;
            }
            var lbl = (ViewCell)sender;
            // A cell without a view is neither highlighted nor remembered, so the previous
            // highlight is still cleared.
            if (lbl.View != null)
            {
                lbl.View.BackgroundColor = Color.LightGray;
                lastTappedSchool = lbl;
            }
        }
    }
}
