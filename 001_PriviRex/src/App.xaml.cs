/*
 * Sets the resource culture from stored settings, runs dependency setup, then chooses the root
 * page. SetMainPage picks by authorization and region, and SetDetailedPage replaces the detail
 * pane of that root.
 */
using System.Globalization;
using PriviRex.Configuration;
using PriviRex.Helpers;
using PriviRex.Resources;
using PriviRex.Services;
using PriviRex.Views;
using Xamarin.Forms;


namespace PriviRex
{
    public partial class App : Application
    {

		public App ()
		{
			InitializeComponent();
            // Set before any page is built, so pages read resource strings in this culture.
            Resource.Culture = new CultureInfo(GlobalSettingsHelper.Instance.CurrentCulture);
            ApplicationConfiguration.InitDepencies();

			SetMainPage();
		}
		
        public static void SetMainPage()
        {

            GlobalSettingsHelper.Instance.IsKindergarten = true;

            // Without authorization the SMS code page is shown, whatever the region.
            if (!GlobalSettingsHelper.Instance.HasAuthorizarion)
            {
                Current.MainPage = new NavigationPage(new SendSmsCodePage());
            }
            else if (GlobalSettingsHelper.Instance.CurrentRegion == "Brilezo")
            {
                Current.MainPage = new MainPage();
            }
            else
            {
                Current.MainPage = new SelectService();
            }
        }

        /// <summary>
        /// Requires the current main page to be a MasterDetailPage; otherwise the cast yields null
        /// and this throws.
        /// </summary>
        public static void SetDetailedPage(Page page)
        {
            (Application.Current.MainPage as MasterDetailPage).Detail = new NavigationPage(page);
        }

    }
}
