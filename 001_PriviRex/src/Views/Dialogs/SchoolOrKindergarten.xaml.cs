/*
 * Popup that stores the user's kindergarten-or-school choice in the shared GlobalSettingsHelper
 * instance, then runs the callback passed to the constructor, if any.
 */
using PriviRex.Helpers;
using Rg.Plugins.Popup.Pages;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views.Dialogs
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SchoolOrKindergarten : PopupPage
    {
        /// <summary>
        /// Null when the page is built with the parameterless constructor; the click handlers then
        /// only update the setting.
        /// </summary>
        private System.Action _action;
        public SchoolOrKindergarten()
        {
            InitializeComponent();
        }

        public SchoolOrKindergarten(System.Action action) : this()
        {
            _action = action;
        }

        private void Kindergarten_click(object sender, System.EventArgs e)
        {
            GlobalSettingsHelper.Instance.IsKindergarten = true;
            _action?.Invoke();
        }

        private void School_click(object sender, System.EventArgs e)
        {
            GlobalSettingsHelper.Instance.IsKindergarten = false;
            _action?.Invoke();
        }
    }
}
