/*
 * Bindable entry for one external partner: a post URL, display name, logo string, partner type and
 * availability flag. Every setter goes through SetProperty, so each property notifies a bound view
 * only when its new value differs from the old one.
 */
using MvvmCross.ViewModels;
using RenroFen.Models;

namespace RenroFen.ViewModels.Items
{
    public class ExternalPartnerItemViewModel : MvxNotifyPropertyChanged
    {
        private string _postUrl;
        public string PostUrl
        {
            get { return _postUrl; }
            set { SetProperty(ref _postUrl, value); }
        }

        private string _name;
        public string Name
        {
            get { return _name; }
            set { SetProperty(ref _name, value); }
        }

        private string _logo;
        public string Logo
        {
            get { return _logo; }
            set { SetProperty(ref _logo, value); }
        }

        private ExternalPartnerType _partnerType;
        public ExternalPartnerType PartnerType
        {
            get { return _partnerType; }
            set { SetProperty(ref _partnerType, value); }
        }

        private bool _isAvailable;
        public bool IsAvailable
        {
            get { return _isAvailable; }
            set { SetProperty(ref _isAvailable, value); }
        }
    }
}
