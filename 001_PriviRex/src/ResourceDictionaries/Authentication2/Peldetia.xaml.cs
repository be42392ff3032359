/*
 * Code-behind for a XAML resource dictionary whose markup is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.Authentication2
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Peldetia : ResourceDictionary
    {
        public Peldetia()
        {
            // Loads the resources declared in the paired XAML into this dictionary.
            InitializeComponent();
        }
    }
}
