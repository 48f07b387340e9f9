/*
 * Carries the display data of one mobile app entry: title, description, image path, whether that
 * image is an SVG file, and the HasInAppNavigation flag. Every property except Id notifies bound
 * views through SetProperty when its value changes; Id is a plain property and raises nothing.
 */
namespace RenroFen.ViewModels.Items
{
    using MvvmCross.ViewModels;

    public class MobileAppItemViewModel : MvxNotifyPropertyChanged
    {
        private string _title;
        private string _description;
        private string _imagePath;
        private bool _isSvgFile;
        private bool _hasInAppNavigation;

        public int Id { get; set; }

        public string Title
        {
            get
            {
                return _title;
            }

            set
            {
                SetProperty(ref _title, value);
            }
        }

        public string Description
        {
            get
            {
                return _description;
            }

            set
            {
                SetProperty(ref _description, value);
            }
        }

        public string ImagePath
        {
            get
            {
                return _imagePath;
            }

            set
            {
                SetProperty(ref _imagePath, value);
            }
        }

        /// <summary>
        /// Set independently of ImagePath, so the code that fills this item must keep the flag in
        /// line with the file that ImagePath points to.
        /// </summary>
        public bool IsSvgFile
        {
            get
            {
                return _isSvgFile;
            }

            set
            {
                SetProperty(ref _isSvgFile, value);
            }
        }

        public bool HasInAppNavigation
        {
            get
            {
                return _hasInAppNavigation;
            }

            set
            {
                SetProperty(ref _hasInAppNavigation, value);
            }
        }
    }
}
