/*
 * Loads images through the FFImageLoading ImageService into image views, from compiled resources,
 * files or strings, most methods passing the data through one shared SVG resolver. Each method
 * first checks that the view exists and its Java handle is non-zero, so calls on a released view
 * do nothing. Some cancel a load already running on the view before starting, so an earlier,
 * slower image cannot replace the new one; the rest leave earlier loads running. All start the
 * load and return without waiting, except LoadSvgCustom, which hands back the task.
 */
using System;
using System.Threading.Tasks;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Cache;
using FFImageLoading.Cross;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Views;
using FFImageLoading.Work;

namespace RenroFen.Droid.Extensions
{
    public static class ImageViewAsyncExtension
    {
        /// <summary>
        /// Created once and shared by every method here that takes no resolver of its own.
        /// </summary>
        private static SvgDataResolver _svgDataResolver = new SvgDataResolver(0, 0, true, null);

        public static void LoadSvg(this ImageViewAsync imageViewAsync, string svgFileName)
        {
            if (imageViewAsync != null && imageViewAsync.Handle != IntPtr.Zero)
            {
                // Cancels the view's pending load so the new image is the one that ends up shown.
                imageViewAsync.CancelLoading();

                ImageService
                    .Instance
                    .LoadCompiledResource(svgFileName)
                    .WithCustomDataResolver(_svgDataResolver)
                    .IntoAsync(imageViewAsync);
            }
        }

        public static void LoadSvg(this MvxSvgCachedImageView svgCachedImageView, string svgFileName)
        {
            if (svgCachedImageView != null && svgCachedImageView.Handle != IntPtr.Zero)
            {
                svgCachedImageView.Cancel();

                ImageService
                    .Instance
                    .LoadCompiledResource(svgFileName)
                    .WithCustomDataResolver(_svgDataResolver)
                    .IntoAsync(svgCachedImageView);
            }
        }

        /// <summary>
        /// Returns null instead of a task for a missing or released view, so callers must check
        /// before awaiting; unlike LoadSvg it does not cancel an earlier load.
        /// </summary>
        public static Task<IScheduledWork> LoadSvgCustom(this ImageViewAsync imageViewAsync, string svgFileName, SvgDataResolver customResolver)
        {
            return imageViewAsync != null && imageViewAsync.Handle != IntPtr.Zero
                ? ImageService
                  .Instance
                  .LoadCompiledResource(svgFileName)
                  .WithCustomDataResolver(customResolver)
                  .IntoAsync(imageViewAsync)
                : null;
        }

        /// <summary>
        /// Loads an SVG from a file path rather than a compiled resource, without cancelling a load
        /// already running.
        /// </summary>
        public static void LoadFileSvg(this ImageViewAsync imageViewAsync, string svgFileName)
        {
            if (imageViewAsync != null && imageViewAsync.Handle != IntPtr.Zero)
            {
                ImageService
                    .Instance
                    .LoadFile(svgFileName)
                    .WithCustomDataResolver(_svgDataResolver)
                    .IntoAsync(imageViewAsync);
            }
        }

        /// <summary>
        /// Passes no resolver, so the file is decoded by the library's defaults.
        /// </summary>
        public static void LoadFile(this ImageViewAsync imageViewAsync, string fileName)
        {
            if (imageViewAsync != null && imageViewAsync.Handle != IntPtr.Zero)
            {
                ImageService
                    .Instance
                    .LoadFile(fileName)
                    .IntoAsync(imageViewAsync);
            }
        }

        /// <summary>
        /// Loads from the string's own data rather than a path, with no custom resolver and no
        /// cancel.
        /// </summary>
        public static void LoadContent(this ImageViewAsync imageViewAsync, string content)
        {
            if (imageViewAsync != null && imageViewAsync.Handle != IntPtr.Zero)
            {
                ImageService
                    .Instance
                    .LoadString(content)
                    .IntoAsync(imageViewAsync);
            }
        }

        /// <summary>
        /// Like LoadContent, but cancels the pending load first and decodes with the caller's
        /// resolver.
        /// </summary>
        public static void LoadContentCustom(this ImageViewAsync imageViewAsync, string content, SvgDataResolver resolver)
        {
            if (imageViewAsync != null && imageViewAsync.Handle != IntPtr.Zero)
            {
                imageViewAsync.CancelLoading();

                ImageService
                    .Instance
                    .LoadString(content)
                    .WithCustomDataResolver(resolver)
                    .IntoAsync(imageViewAsync);
            }
        }

        public static void LoadSvgContent(this ImageViewAsync imageViewAsync, string content)
        {
            if (imageViewAsync != null && imageViewAsync.Handle != IntPtr.Zero)
            {
                imageViewAsync.CancelLoading();

                ImageService
                    .Instance
                    .LoadString(content)
                    .WithCustomDataResolver(_svgDataResolver)
                    .IntoAsync(imageViewAsync);
            }
        }

        /// <summary>
        /// Keeps the decoded image in the memory cache only, not on disk; this method does not
        /// cancel an earlier load.
        /// </summary>
        public static void LoadSvgContentCached(this ImageViewAsync imageViewAsync, string content)
        {
            if (imageViewAsync != null && imageViewAsync.Handle != IntPtr.Zero)
            {
                ImageService
                    .Instance
                    .LoadString(content)
                    .WithCache(CacheType.Memory)
                    .WithCustomDataResolver(_svgDataResolver)
                    .IntoAsync(imageViewAsync);
            }
        }
    }
}
