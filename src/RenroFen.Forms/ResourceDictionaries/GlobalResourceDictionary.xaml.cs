/*
 * Code-behind for a resource dictionary whose XAML is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries {
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GlobalResourceDictionary : ResourceDictionary {
		public GlobalResourceDictionary() {
			// Loads the resources declared in the XAML into this dictionary; without this call it
			// stays empty.
			InitializeComponent();
		}
	}
}
