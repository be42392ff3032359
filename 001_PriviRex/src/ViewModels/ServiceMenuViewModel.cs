/*
 * Backs the service menu: its three commands open the agreement popup, the application log page
 * and the tabbed queue search page, and IsKindergarten copies the global setting.
 */
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Views;
using PriviRex.Views.Dialogs;
using System.Threading.Tasks;
using System.Windows.Input;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class ServiceMenuViewModel : BaseViewModel
    {
        public bool IsKindergarten { get; set; }

        public ICommand ApplyCommand => new Command(async () =>
        {
            await ShowAgreement();
        });

        public ICommand ShowJournalCommand => new Command(async () =>
        {
            await ShowJournal();
        });

        public ICommand SearchQueueCommand => new Command(async () =>
        {
            await ShowSearchQueue();
        });

        public ServiceMenuViewModel(INavigation navigation, INotifier notifier)
            : base(navigation, notifier)
        {
            // Copied once at construction, so a later change to the global setting is not seen by
            // this instance.
            IsKindergarten = GlobalSettingsHelper.Instance.IsKindergarten;
        }

        private async Task ShowAgreement()
        {
            MasterDetailPage masterPage = null;
            // The agreement page gets a null master page and the current Navigation, and is shown
            // as an animated popup rather than pushed on the navigation stack.
            await PopupNavigation.Instance.PushAsync(new AgreementPage(masterPage, Navigation), true);
        }

        private async Task ShowJournal()
        {
            await Navigation.PushAsync(new ApplicationLogPage());
        }

        private async Task ShowSearchQueue()
        {
            await Navigation.PushAsync(new SearchInQueueTabbedPage());
        }
    }
}
