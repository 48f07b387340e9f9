/*
 * Code-behind for a XAML-compiled page whose base, BasePage, is typed on
 * FullscreenCarouselViewModel.
 */
using RenroFen.ViewModels;
using Xamarin.Forms;

namespace RenroFen.Forms.CustomControls
{
	/// <summary>
	/// Full screen image view.
	/// </summary>
	[Xamarin.Forms.Xaml.XamlCompilation(Xamarin.Forms.Xaml.XamlCompilationOptions.Compile)]
	public partial class FullscreenCarouselPage : RenroFen.Forms.Pages.BasePage<FullscreenCarouselViewModel>
	{
		public FullscreenCarouselPage ()
		{
			// Builds the XAML-defined layout; named elements exist only after this call.
			this.InitializeComponent ();
		}
	}
}
