using System.Net.Http;
using DTO;
using Realms;
using Rg.Plugins.Popup.Animations;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.Views {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApplyPage : ContentPage {
        
        [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Forms.Build.Tasks.XamlG", "2.0.0.0")]
        private global::PriviRex.Renderers.CustomPicker privilegeTypePicker;

        /// <summary>
        /// Loads the page's markup at runtime and binds the named picker from it.
        /// </summary>
        private void __InitComponentRuntime() {
            global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml(this, typeof(ApplyPage));
            // The lookup must follow LoadFromXaml, because the named element exists only once the
            // markup has been loaded; called earlier, the field would be left null.
            privilegeTypePicker = global::Xamarin.Forms.NameScopeExtensions.FindByName<global::PriviRex.Renderers.CustomPicker>(this, "privilegeTypePicker");
        }
    }
}
