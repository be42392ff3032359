/*
 * Shows a popup with the agreement text picked by the current region setting, and closes it when
 * OK is pressed.
 */
using PriviRex.Helpers;
using PriviRex.Resources.Agreement;
using System;
using System.Resources;
using System.Text;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using Rg.Plugins.Popup.Pages;
using Rg.Plugins.Popup.Services;
using Plugin.Settings.Abstractions;

namespace PriviRex.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AuthenticationAgreement : PopupPage
    {		
		public AuthenticationAgreement()
		{
			InitializeComponent();

            // Must follow InitializeComponent, which creates the AgreementText label that this
            // fills.
            LoadAgreementText();
		}


        void LoadAgreementText()
        {
            // The resource key is "Agreement" plus the region, so region "EU" looks up
            // "AgreementEU"; an unknown key returns null.
            AgreementText.Text = PriviRex.Resources.Agreement.Agreement.ResourceManager.GetString("Agreement" + GlobalSettingsHelper.Instance.CurrentRegion, PriviRex.Resources.Resource.Culture);
        }


        //popup page actions
        public async void OkClicked(object sender, EventArgs e)
        {
            // Closes the top popup without animation.
            await PopupNavigation.Instance.PopAsync(false);
        }
	}
}
