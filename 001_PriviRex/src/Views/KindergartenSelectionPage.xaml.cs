/*
 * Shows kindergartens for one request and lets the user pick one. Each time the page appears, the
 * view model reloads its list by the page's Guid. Picking an item asks for confirmation with its
 * title and education language, and only a yes passes the item id and the same Guid to Execute.
 */
using System;
using PriviRex.Basics;
using PriviRex.Resources;
using PriviRex.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class KindergartenSelectionPage : ContentPage
    {
        public KindergartenSelectionViewModel _KindergartenSelectionViewModel; 

        public string Guid { get; set; }
        public long RequestId { get; set; }


        public KindergartenSelectionPage(string guid, long requestId)
        {
            Guid = guid;
            RequestId = requestId;
            // The view model holds the request id, while Guid stays on the page and is passed in
            // on each load and execute call.
            this.BindingContext = _KindergartenSelectionViewModel = new KindergartenSelectionViewModel(this.Navigation, new DisplayAlertNotifier(this), requestId);
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not only the first, so the list is fetched again
            // whenever the page returns into view.
            await _KindergartenSelectionViewModel.LoadByTypeInfo(Guid);
        }

        async void Kindergartens_OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            // The type pattern also filters out null, as when the selection is cleared.
            if (e.SelectedItem is KindergartenViewModel item)
            {
                if (await DisplayAlert(Resource.Confirmation, Resource.Areusure + "(" + item.Title + ", " + Resource.EducationLanguage + " - " + item.LanguageName + ")", Resource.yes, Resource.no))
                    await _KindergartenSelectionViewModel.Execute(item.Id, Guid);
            }
        }

        private async void Cancel_Btn_Clicked(object sender, EventArgs e)
        {
            await _KindergartenSelectionViewModel.BusyExecute(async () => await Navigation.PopModalAsync());
        }
    }
}
