/*
 * Supplies the constructor for a resource dictionary whose resources are declared in compiled
 * XAML, loading them when an instance is created.
 */
using FFImageLoading.Svg.Forms;
using RenroFen.Forms.Converters;
using RenroFen.Forms.CustomControls;
using RenroFen.Forms.Helpers;
using RenroFen.Forms.MarkupExtensions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace RenroFen.Forms.ResourceDictionaries
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class GlobalResourceDictionary : ResourceDictionary
	{
		public GlobalResourceDictionary()
		{
			// Without this generated call, none of the XAML-declared resources would be added to
			// the dictionary.
			InitializeComponent();
		}
	}
}
