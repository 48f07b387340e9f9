/*
 * Loads an SVG compiled resource into a plain ImageView through FFImageLoading. It first cancels
 * any work the image service still has queued for that view, so an earlier image cannot replace
 * the new one, and it skips views that are null or already released on the Java side.
 */
using System;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Svg.Platform;

namespace RenroFen.Droid.Extensions
{
    public static class ImageViewExtension
    {
        private static SvgDataResolver _svgDataResolver = new SvgDataResolver(0, 0, true, null);

        public static void LoadSvg(this ImageView imageView, string svgFileName)
        {
            if (imageView != null && imageView.Handle != IntPtr.Zero)
            {
                ImageService
                    .Instance
                    .CancelWorkForView(imageView);

                ImageService
                    .Instance
                    .LoadCompiledResource(svgFileName)
                    .WithCustomDataResolver(_svgDataResolver)
                    .IntoAsync(imageView);
            }
        }
    }
}
