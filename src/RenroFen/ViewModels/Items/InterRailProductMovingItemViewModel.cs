/*
 * Bindable item pairing a title with a distribution rail model, as an entry when moving products
 * between rails.
 */
using MvvmCross.ViewModels;
using RenroFen.Models;

namespace RenroFen.ViewModels.Items
{
    public class InterRailProductMovingItemViewModel : MvxNotifyPropertyChanged
    {
        private string _title;
        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        private DistributionRailModel _rail;
        public DistributionRailModel Rail
        {
            get => _rail;
            set => SetProperty(ref _rail, value);
        }
    }
}
