/*
 * Shows a row with two file-based images and an optional info sign, all bound from a
 * GenericImageDetailsItemViewModel. Each bound property's setter pushes its new value straight
 * into a cached child view. Image paths start asynchronous FFImageLoading loads, and the info flag
 * toggles a container and loads its SVG icon when needed.
 */
using System.Windows;
using Android.Runtime;
using Android.Widget;
using FFImageLoading;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Views;
using MvvmCross.Binding.BindingContext;
using RenroFen.Droid.Extensions;
using RenroFen.ViewModels.Items;
using MvvmCross.Platforms.Android.Binding.BindingContext;

namespace RenroFen.Droid.Views.CustomControls
{
    [Register("RenroFen.Droid.Views.CustomControls.GenericImageDetailsViewHolder")]
    public class GenericImageDetailsViewHolder : BaseRecyclerViewHolder
    {
        private string _firstImagePath;
        private string _secondImagePath;
        private ImageViewAsync _plateImageViewAsync;
        private ImageViewAsync _rockerImageViewAsync;
        private LinearLayout _infoContainer;
        private ImageViewAsync _infoImage;
        private bool _hasInfoSign;

        public GenericImageDetailsViewHolder(Android.Views.View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            // The property setters use these view fields, so the views are looked up before the
            // bindings are applied.
            _plateImageViewAsync = ItemView.FindViewById<ImageViewAsync>(Resource.Id.plateImage);
            _rockerImageViewAsync = base.ItemView.FindViewById<ImageViewAsync>(Resource.Id.rockerImage);

            _infoContainer = ItemView.FindViewById<LinearLayout>(Resource.Id.infoContainer);
            _infoImage = ItemView.FindViewById<ImageViewAsync>(Resource.Id.infoImage);

            var set = this.CreateBindingSet<GenericImageDetailsViewHolder, GenericImageDetailsItemViewModel>();
            set.Bind().For(v => v.FirstImagePath).To(vm => vm.FirstImageFilePath);
            set.Bind().For(v => v.SecondImagePath).To(vm => vm.SecondImageFilePath);
            set.Bind().For(v => v.HasInfoSign).To(vm => vm.HasInfoSign);

            // Applying the set can push the view model's current values, which runs the setters
            // below.
            set.Apply();
        }

        public string FirstImagePath
        {
            get => _firstImagePath;
            set
            {
                _firstImagePath = value;
                // Every assignment starts a new asynchronous load from the file path into the
                // plate view, even when the path is unchanged.
                ImageService.Instance.LoadFile(_firstImagePath).IntoAsync(_plateImageViewAsync);
            }
        }

        public string SecondImagePath
        {
            get => _secondImagePath;
            set
            {
                _secondImagePath = value;
                // Same pattern as FirstImagePath, but the target is the rocker image view.
                ImageService.Instance.LoadFile(_secondImagePath).IntoAsync(_rockerImageViewAsync);
            }
        }

        public bool HasInfoSign
        {
            get => _hasInfoSign;
            set
            {
                _hasInfoSign = value;
                // Gone collapses the container so it takes no layout space, unlike Invisible.
                _infoContainer.Visibility = _hasInfoSign ? Android.Views.ViewStates.Visible : Android.Views.ViewStates.Gone;
                // The icon is loaded only while its drawable is still empty. A holder reused for
                // another row keeps the already loaded icon.
                if (_hasInfoSign && _infoImage.Drawable == null)
                {
                    // The resolver renders the SVG at 30 by 30.
                    _infoImage.LoadSvgCustom("BlueInformation.svg", new SvgDataResolver(30, 30));
                }
            }
        }
    }
}
