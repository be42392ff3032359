/*
 * Backs the side menu of the main master-detail page. It exposes commands to switch to service
 * selection, edit personal data, change the language and log out, plus a name and a phone that
 * both start as "-". Editing pushes a page onto the shared navigation and then closes the menu
 * through the stored page.
 */
using System.Threading.Tasks;
using System.Windows.Input;
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Models;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using DTO;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class MainPageViewModel : BaseViewModel
    {
        private MasterDetailPage _page;
        /// <summary>
        /// Each getter builds a new Command, so every read by a binding returns a fresh instance.
        /// </summary>
        public ICommand SelectServiceCommand => new Command(() => { SelectService(); });
        public ICommand EditPersonalDataCommand => new Command(async () => { await EditPersonalDataAsync(); });
        public ICommand ChangeLanguageCommand => new Command(async () => {await ChangeLanguage(); });
        public ICommand LogOutCommand => new Command(() => { LogOut(); });

        public ObservableObject<string> FullName { get; set; }
        public ObservableObject<string> Phone { get; set; }
        public MainPageViewModel(INavigation navigation, INotifier notifier, MasterDetailPage page) : base(navigation, notifier)
        {
            FullName = new ObservableObject<string>("-");
            Phone = new ObservableObject<string>("-");
            _page = page;
        }
        private void SelectService()
        {
            Application.Current.MainPage = new SelectService();

        }

        private async Task ChangeLanguage()
        {
                await PopupNavigation.Instance.PushAsync(new ChangelanguagePopup(), true);
        }

        private void LogOut()
        {
            GlobalSettingsHelper.Instance.LogOut();
        }
        private async Task EditPersonalDataAsync()
        {
                await Navigation.PushAsync(new EditPersonalDataPage());
                // The menu is hidden only after the push has completed.
                _page.IsPresented = false;

        }
    }
}
