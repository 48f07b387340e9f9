/*
 * Loads this dictionary's XAML at runtime, and builds a template of an empty two-unit-high layout
 * that fills the available width.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using RenroFen.Forms.ViewModels;
using Xamanimation;

namespace RenroFen.Forms.ResourceDictionaries
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class GlobalResourceDictionary : ResourceDictionary
	{
		private void __InitComponentRuntime ()
		{
			global::Xamarin.Forms.Xaml.Extensions.LoadFromXaml (this, typeof(GlobalResourceDictionary));
		}

		private static DataTemplate CreateDividerTemplate ()
		{
			// The factory runs for each created item, so every item gets its own new layout rather
			// than sharing one view.
			return new DataTemplate (() => new StackLayout
			{
				HeightRequest = 2d,
				HorizontalOptions = LayoutOptions.FillAndExpand
			});
		}
	}
}
