using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.ApplicationAgreement
{
  [XamlCompilation(XamlCompilationOptions.Compile)]
  public partial class Peldetia : ResourceDictionary
  {
    public Peldetia()
    {
      // Loads the XAML, so the ApplicationAgreementPeldetia key exists before any lookup.
      InitializeComponent();
    }
  }
}
