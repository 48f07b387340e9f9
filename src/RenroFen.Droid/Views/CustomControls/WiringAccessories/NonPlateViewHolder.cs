/*
 * A RecyclerView view holder for a row that shows a mechanism image and an edit icon. Its
 * constructor resolves the local image service, finds both image views and loads the fixed edit
 * icon. It then binds ImageFilePath to the row's view model. Each time a non-null path arrives,
 * the setter loads that SVG content through the service's cache into the mechanism image. Dispose
 * releases both image views.
 */
using Android.Runtime;
using Android.Views;
using DataLayer.Portable.Infrastructure;
using FFImageLoading.Svg.Platform;
using FFImageLoading.Views;
using MvvmCross.Binding.BindingContext;
using MvvmCross.DroidX.RecyclerView;
using MvvmCross.Platforms.Android.Binding.BindingContext;
using MvvmCross;
using RenroFen.Droid.Extensions;
using RenroFen.ViewModels.Items;

namespace RenroFen.Droid.Views.CustomControls.WiringAccessories
{
    /// <summary>
    /// Register fixes the Java class name that Android uses for this managed type.
    /// </summary>
    [Register("RenroFen.Droid.Views.CustomControls.WiringAccessories.NonPlateViewHolder")]
    public class NonPlateViewHolder : MvxRecyclerViewHolder
    {
        private ImageViewAsync _wiringAccessoryMechanismImage;
        private ImageViewAsync _editImage;
        private string _imageFilePath = null;
        private ILocalImageService _localImageService;

        public NonPlateViewHolder(View itemView, IMvxAndroidBindingContext context) : base(itemView, context)
        {
            // The service must be resolved before the bindings are applied, because the first
            // ImageFilePath push calls it.
            _localImageService = Mvx.IoCProvider.Resolve<ILocalImageService>();

            CreateControls();

            SetBindings();
        }

        public string ImageFilePath
        {
            get
            {
                return _imageFilePath;
            }

            set
            {
                _imageFilePath = value;

                // A null path stores null and leaves the image view unchanged.
                if (_imageFilePath != null)
                {
                    _wiringAccessoryMechanismImage.LoadSvgContentCached(_localImageService.GetFileContentWithCache(_imageFilePath, _localImageService.WiringAccessoriesMechanism));
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            // The base is disposed first, and then the two image views are released and their
            // fields cleared.
            base.Dispose(disposing);

            if (disposing)
            {
                _wiringAccessoryMechanismImage.SafeDispose();
                _wiringAccessoryMechanismImage = null;

                _editImage.SafeDispose();
                _editImage = null;
            }
        }

        private void CreateControls()
        {
            _wiringAccessoryMechanismImage = ItemView.FindViewById<ImageViewAsync>(Resource.Id.label_image);
            _editImage = ItemView.FindViewById<ImageViewAsync>(Resource.Id.label_edit);

            // The edit icon is loaded once, at 30 by 30, and stays the same whatever the row's
            // data.
            _editImage.LoadSvgCustom("Edit.svg", new SvgDataResolver(30, 30, true));
        }

        private void SetBindings()
        {
            var set = this.CreateBindingSet<NonPlateViewHolder, NonPlateItemViewModel>();

            set.Bind(this)
                .For(v => v.ImageFilePath)
                .To(vm => vm.ImageFilePath);

            set.Apply();
        }
    }
}
