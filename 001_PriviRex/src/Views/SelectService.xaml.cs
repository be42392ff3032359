/*
 * Lets the user pick kindergarten or school mode and a Russian or Kazakh language, storing each
 * choice on the shared GlobalSettingsHelper instance. Choosing a mode replaces the app's root page
 * with MainPage, and choosing a language sets the resource culture and rebuilds this page.
 */
using System;
using System.Globalization;
using PriviRex.Helpers;
using PriviRex.Resources;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectService : ContentPage
    {
        public SelectService()
        {
            InitializeComponent();
        }

        void Select_kindergarten(System.Object sender, System.EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                // The flag is set before MainPage is constructed, so anything read while building
                // it already reflects the choice.
                GlobalSettingsHelper.Instance.IsKindergarten = true;
                Application.Current.MainPage = new MainPage();
            });
        }
        void Select_School(System.Object sender, System.EventArgs e)
        {
            Device.BeginInvokeOnMainThread(() =>
            {
                GlobalSettingsHelper.Instance.IsKindergarten = false;
                Application.Current.MainPage = new MainPage();
            });
        }
        void SelectRuLang(System.Object sender, System.EventArgs e)
        {
            GlobalSettingsHelper.Instance.CurrentCulture = "ru-Ru";
            // The culture is set before the new SelectService is created, so resource lookups made
            // while building it use the chosen language.
            Resource.Culture = new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);
            Application.Current.MainPage = new SelectService();
        }
        void SelectKzLang(System.Object sender, System.EventArgs e)
        {
            GlobalSettingsHelper.Instance.CurrentCulture = "kk-Kz";
            Resource.Culture = new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);
            Application.Current.MainPage = new SelectService();
        }
    }
}
