/*
 * Popup page for notifications; building it only loads its compiled XAML markup, which must run
 * before any named elements of the page are used.
 */
using System;
using PriviRex.Helpers;
using PriviRex.Services;
using PriviRex.Views;
using Plugin.Settings;
using Plugin.Settings.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.UserControls.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Notification : Rg.Plugins.Popup.Pages.PopupPage
    {
        private readonly IRestClient _service;

        public Notification()
        {
            InitializeComponent();
        }

        void OkDeleteNotificationsClicked(object sender, EventArgs args)
        {
        }
    }
}
