/*
 * Bindable item holding an integer Id and a banner image source for a headlined mobile app entry.
 */
using MvvmCross.ViewModels;

namespace RenroFen.ViewModels.Items
{
    public class HeadlinedMobileAppItemViewModel : MvxNotifyPropertyChanged
    {
        /// <summary>
        /// A plain auto-property, so changing Id raises no change notification.
        /// </summary>
        public int Id { get; set; }
        private string _bannerSource;
        public string BannerSource
        {
            get => _bannerSource;
            set => SetProperty(ref _bannerSource, value);
        }
    }
}
