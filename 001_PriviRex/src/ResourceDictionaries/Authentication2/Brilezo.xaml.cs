using PriviRex.Behaviors;
using PriviRex.Localization;
using PriviRex.Renderers;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PriviRex.Converters;

namespace PriviRex.ResourceDictionaries.Authentication2 {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Brilezo : ResourceDictionary {
		public Brilezo() {
			// Loads the compiled XAML, registering the Authentication2Brilezo control template.
			InitializeComponent ();
		}
	}
}
