using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.ServiceMenu {
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Brilezo : ResourceDictionary {
        public Brilezo() {
            // Loads the XAML; without it, the ServiceMenuBrilezo template is never registered.
            InitializeComponent();
        }
    }
}
