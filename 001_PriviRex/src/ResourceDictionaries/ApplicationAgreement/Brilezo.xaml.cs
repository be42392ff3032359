using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.ApplicationAgreement
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Brilezo : ResourceDictionary
    {
        public Brilezo()
        {
            // Loads the compiled XAML; without it, the ApplicationAgreementBrilezo key won't exist.
            InitializeComponent();
        }
    }
}
