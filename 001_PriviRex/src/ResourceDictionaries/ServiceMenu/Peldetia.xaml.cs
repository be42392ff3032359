using System.CodeDom.Compiler;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PriviRex.ResourceDictionaries.ServiceMenu {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Peldetia : ResourceDictionary {
		public Peldetia () {
			// Loads the ServiceMenuPeldetia template; without this call the dictionary stays
			// empty.
			InitializeComponent ();
		}
	}
}
