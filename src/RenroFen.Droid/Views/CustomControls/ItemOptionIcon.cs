/*
 * An async image view that loads the ArrowGoRight.svg image through the LoadSvgCustom extension
 * whenever it is attached to a window, so the icon needs no source set from layout or code.
 */
using Android.Content;
using Android.Content.Res;
using Android.Runtime;
using Android.Util;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Views;
using RenroFen.Droid.Extensions;
using RenroFen.ViewModels.Items;
using RenroFen.ViewModels.Projects.DistributionBoard;

namespace RenroFen.Droid.Views.CustomControls
{
    [Register("RenroFen.Droid.Views.CustomControls.ItemOptionIcon")]
    public class ItemOptionIcon : ImageViewAsync
    {
        /// <summary>
        /// This Context and IAttributeSet constructor is the one Android layout inflation calls, so
        /// the control can be declared in XML.
        /// </summary>
        public ItemOptionIcon(Context context, IAttributeSet attributes)
            : base(context, attributes)
        {

        }

        /// <summary>
        /// The arrow is loaded on every attach, using 11 by 19 as its drawn size.
        /// </summary>
        protected override void OnAttachedToWindow()
        {
            // The base attach handling runs before the image load starts.
            base.OnAttachedToWindow();

            this.LoadSvgCustom("ArrowGoRight.svg", new SvgDataResolver(11, 19));

        }
    }
}
