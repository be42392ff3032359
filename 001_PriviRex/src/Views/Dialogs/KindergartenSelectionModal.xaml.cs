/*
 * A popup offers one button per action passed in, each labeled with a localized kindergarten-type
 * name looked up by the action's Definition key. The constructor creates the view model and binds
 * it, fills the name table, sets the request id, and then builds the buttons. Clicking a button
 * opens a selection page for that type and request, then closes the popup.
 */
using DTO;
using PriviRex.Basics;
using PriviRex.Renderers;
using PriviRex.Resources;
using PriviRex.ViewModels;
using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KindergartenSelectionModal : PopupPage
    {
        private readonly KindergartensTypeModalViewModel _kindergartensTypeModalViewModel;
        /// <summary>
        /// Maps step definition keys to display labels; it is filled once, before the button loop
        /// reads it.
        /// </summary>
        private Dictionary<string, string> KindergartenType_LocalizedName;
        public KindergartenSelectionModal(long requestId, ObservableCollection<ActionViewModel> actions)
        {
            this._kindergartensTypeModalViewModel = new KindergartensTypeModalViewModel(this.Navigation, new DisplayAlertNotifier(null));
            _kindergartensTypeModalViewModel.SetActions(actions);
            BindingContext = this._kindergartensTypeModalViewModel;

            InitializeComponent();

            KindergartenType_LocalizedName = new Dictionary<string, string>();

            // Must run before the loop below, because the dictionary indexer throws
            // KeyNotFoundException for any action Definition missing from this table.
            GetKindergartenTypeLocalizedNames();
            // Buttons read RequestId when clicked, not when created.
            _kindergartensTypeModalViewModel.RequestId = requestId;
            
            foreach (var item in _kindergartensTypeModalViewModel.Actions)
            {
                var btn = CreateButton(KindergartenType_LocalizedName[item.Definition], item.Definition);
                actionsLayout.Children.Add(btn);
            }

        }

        private void GetKindergartenTypeLocalizedNames()
        {
            KindergartenType_LocalizedName.Add(StepDefinitions.Goverenment, Resource.GovermentKindergarten);
            KindergartenType_LocalizedName.Add(StepDefinitions.Private, Resource.PrivateKindergarten);
            KindergartenType_LocalizedName.Add(StepDefinitions.Minicenter, Resource.MiniCenterKindergarten);
            KindergartenType_LocalizedName.Add(StepDefinitions.Vilaged, Resource.VillageKindergarten);
            KindergartenType_LocalizedName.Add(StepDefinitions.PreSchool, Resource.PreschoolKindergarten);
            // Add throws ArgumentException on a duplicate key, so every key here must be distinct.
            KindergartenType_LocalizedName.Add("3789ad7e-d79c-4da1-8376-ed23540e2ba2", Resource.NurseryKindergarten);
        }

        private CustomButton CreateButton(string text, string guid)
        {
            // IsEnabled takes the IsNotBusy value at creation; this assignment does not follow
            // later IsBusy changes.
            var btn = new CustomButton
            {
                Text = text,
                FontSize = 12,
                HeightRequest = 60,
                CornerRadius = 5,
                Guid = guid,
                IsEnabled = _kindergartensTypeModalViewModel.IsNotBusy
            };
            btn.Clicked += async (sender, args) =>
            {
                this._kindergartensTypeModalViewModel.IsBusy = true;

                // The await finishes once the push completes, so the flag is reset and the popup
                // closed while the new page stays open.
                await this.Navigation.PushModalAsync(new KindergartenSelectionPage(guid, _kindergartensTypeModalViewModel.RequestId));

                this._kindergartensTypeModalViewModel.IsBusy = false;
                await PopupNavigation.Instance.PopAsync(true);
               
            };
            return btn;
        }
    }
}
