/*
 * Switches the app's display language from a popup. Each button handler saves a culture code in
 * the shared global settings and applies it to the resource culture. It then replaces the root
 * page on the main thread and closes all open popups.
 */
using System;
using Rg.Plugins.Popup.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using System.Globalization;
using PriviRex.Helpers;
using PriviRex.Resources;

namespace PriviRex.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangelanguagePopup
    {
        public ChangelanguagePopup()
        {
            InitializeComponent();
        }

        void Russian_OnClicked(object sender, EventArgs e)
        {
            // The saved string is read back on the next line, so the stored setting and the
            // resource culture match.
            GlobalSettingsHelper.Instance.CurrentCulture = "ru-Ru";
            Resource.Culture = new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);
            Device.BeginInvokeOnMainThread(async () =>
            {
                // A new MainPage is built so that its text is looked up again under the new
                // culture.
                Application.Current.MainPage = new MainPage();
                await PopupNavigation.Instance.PopAllAsync();
            });
        }

        void Kazakh_OnClicked(object sender, EventArgs e)
        {
            GlobalSettingsHelper.Instance.CurrentCulture = "kk-Kz";
            Resource.Culture = new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);
            Device.BeginInvokeOnMainThread(async () =>
            {
                Application.Current.MainPage = new MainPage();
                await PopupNavigation.Instance.PopAllAsync();
            });
        }
    }
}
