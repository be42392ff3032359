/*
 * Backs the agreement popup. Submit acts only once the bound IsAgreed flag is set: it opens
 * ApplyPage and closes the popup, while Cancel just closes the popup. The constructor copies the
 * kindergarten/school choice and a localized region name from the global settings for binding.
 * Where ApplyPage opens depends on ParrentContextPage: when it is set, the master-detail Detail is
 * replaced; otherwise ApplyPage is pushed on the injected navigation stack.
 */
using PriviRex.Basics;
using PriviRex.Helpers;
using PriviRex.Resources;
using PriviRex.Views;
using Rg.Plugins.Popup.Services;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace PriviRex.ViewModels
{
    public class AgreementViewModel : BaseViewModel
    {
        public bool IsAgreed { get; set; }
        public MasterDetailPage ParrentContextPage { get; set; }
        public bool IsSchool { get; set; }
        public bool IsKindergarten { get; set; }
        public string RegionName { get; set; }

        /// <summary>
        /// Each read of these properties builds a new Command that wraps the private async method.
        /// </summary>
        public ICommand SubmitCommand => new Command(async () => await Submit());
        public ICommand CancelCommand => new Command(async () => await Cancel());

        public AgreementViewModel(INavigation navigation, INotifier notifier)
            : base(navigation, notifier)
        {
            IsKindergarten = GlobalSettingsHelper.Instance.IsKindergarten;
            IsSchool = !IsKindergarten;
            // ApplicantRegionName is used as a resource key, so RegionName is the text localized
            // for Resource.Culture.
            RegionName = Resource.ResourceManager.GetString(GlobalSettingsHelper.Instance.ApplicantRegionName, Resource.Culture);
        }

        private async Task Submit()
        {
            // When the box is unticked, Submit does nothing and gives no feedback.
            if (IsAgreed)
            {
                await BusyExecute(async () =>
                {
                    if (ParrentContextPage != null)
                    {
                        // BeginInvokeOnMainThread queues the navigation and returns at once, so
                        // the delegate passed to BusyExecute finishes before the page change runs.
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            ParrentContextPage.Detail = new NavigationPage(new ApplyPage());
                            await PopupNavigation.Instance.PopAsync();
                        });
                    }
                    else
                    {
                        Device.BeginInvokeOnMainThread(async () =>
                        {
                            await Navigation.PushAsync(new ApplyPage());
                            // PopAsync is guarded here because on this path the agreement may not
                            // have been shown as a popup.
                            if (PopupNavigation.Instance.PopupStack.Any())
                                await PopupNavigation.Instance.PopAsync();
                        });
                    }
                });
            }
        }

        private async Task Cancel()
        {
            // IsBusy blocks a second tap from popping a second popup while the first pop is still
            // running.
            if (!IsBusy)
            {
                IsBusy = true;
                await PopupNavigation.Instance.PopAsync();
                IsBusy = false;
            }
        }
    }
}
