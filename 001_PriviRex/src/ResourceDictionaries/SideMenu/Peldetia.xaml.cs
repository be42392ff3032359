using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Peldetia : ResourceDictionary
    {
        public Peldetia()
        {
            // Loads the XAML; without it the SideMenuPeldetia template key is missing.
            InitializeComponent();
        }
    }
}
