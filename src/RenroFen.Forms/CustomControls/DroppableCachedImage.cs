/*
 * Declares an image control that inherits all its behavior from SvgCachedImage, adding nothing of
 * its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Forms.PlatformConfiguration;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using FFImageLoading.Forms;
using FFImageLoading.Svg.Forms;

namespace RenroFen.Forms.CustomControls
{
	public class DroppableCachedImage : SvgCachedImage
	{
		/// <summary>
		/// Does nothing here; the base SvgCachedImage constructor still runs implicitly.
		/// </summary>
		public DroppableCachedImage()
		{
		}
	}
}
