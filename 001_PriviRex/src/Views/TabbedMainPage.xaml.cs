/*
 * Keeps the shared GlobalSettingsHelper IsKindergarten flag in step with the selected tab:
 * selecting the first tab sets it true, and any other tab sets it false.
 */
using PriviRex.Helpers;
using PriviRex.Localization;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class TabbedMainPage : TabbedPage
    {
		public TabbedMainPage ()
		{
			InitializeComponent ();

            TabbedPage.CurrentPageChanged += TabbedPage_CurrentPageChanged;
		}

        private void TabbedPage_CurrentPageChanged(object sender, System.EventArgs e)
        {
            // The cast throws if the selected page is not a MasterDetailPageDetail.
            var current = (MasterDetailPageDetail)TabbedPage.CurrentPage;
            var idx = TabbedPage.Children.IndexOf(current);

            // An index of -1, where the page is not found among Children, also clears the flag.
            if (idx == 0)
                GlobalSettingsHelper.Instance.IsKindergarten = true;
            else
                GlobalSettingsHelper.Instance.IsKindergarten = false;
        }
    }
}
