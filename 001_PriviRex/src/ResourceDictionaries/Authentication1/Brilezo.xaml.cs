using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.Authentication1
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Brilezo : ResourceDictionary
    {
        public Brilezo()
        {
            // Loads the XAML; without it the Authentication1Brilezo template is missing.
            InitializeComponent();
        }
    }
}
