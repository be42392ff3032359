using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.SideMenu
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Brilezo : ResourceDictionary
    {
        public Brilezo()
        {
            // Loads the SideMenuBrilezo template, which binds FullName, Phone and three page
            // commands.
            InitializeComponent();
        }
    }
}
