using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.Authentication1
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Peldetia : ResourceDictionary
    {
        public Peldetia()
        {
			// Loads the XAML; without it the Authentication1Peldetia template never exists.
			InitializeComponent();
        }
    }
}
