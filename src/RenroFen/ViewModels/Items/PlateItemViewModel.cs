/*
 * Represents one plate on the wiring accessories screen, deriving its label, description, gang
 * count and orientation from the plate function and a few text fields. Setting PlateFunction fills
 * GangQuantity and IsVertical. GangQuantity and IsComplete each announce the computed Label after
 * storing their value, and RangeName, MountingTypeName and Color each announce Description.
 * GoToWiringAccessoriesPlateOrientationCommand forwards a tap to
 * OnGoToWiringAccessoriesPlateOrientationCommand with this item as its argument.
 */
namespace RenroFen.ViewModels.Items
{
    using System.Threading.Tasks;
    using System.Windows.Input;
    using DataLayer.Portable.Catalog;
    using DataLayer.Portable.Installation.WiringAccessoriesItems;
    using MvvmCross.Commands;
    using MvvmCross.ViewModels;

    public class PlateItemViewModel : MvxNotifyPropertyChanged
    {
        private int _gangQuantity;
        private bool _isVertical;
        private bool _isComplete;
        private string _rangeName;
        private string _mountingTypeName;
        private string _color;
        private IPlateFunction _plateFunction;

        public PlateItemViewModel()
        {
            GoToWiringAccessoriesPlateOrientationCommand = new MvxAsyncCommand(DoGoToWiringAccessoriesPlateOrientationCommandAsync);
        }

        public int GangQuantity
        {
            get => _gangQuantity;

            set
            {
                // Label is announced after every assignment, even when the value did not change.
                SetProperty(ref _gangQuantity, value);
                RaisePropertyChanged(() => Label);
            }
        }

        public bool IsComplete
        {
            get => _isComplete;

            set
            {
                SetProperty(ref _isComplete, value);
                RaisePropertyChanged(() => Label);
            }
        }

        public bool IsVertical
        {
            get => _isVertical;

            set => SetProperty(ref _isVertical, value);
        }

        /// <summary>
        /// Reads _plateFunction without a null check, so PlateFunction must be set before Label is
        /// read; with no function set, the read throws a NullReferenceException.
        /// </summary>
        public string Label => _isComplete ? _plateFunction.TitleCompleteMechanism : _plateFunction.Title;

        public string RangeName
        {
            get => _rangeName;

            set
            {
                SetProperty(ref _rangeName, value);
                RaisePropertyChanged(() => Description);
            }
        }

        public string MountingTypeName
        {
            get => _mountingTypeName;

            set
            {
                SetProperty(ref _mountingTypeName, value);
                RaisePropertyChanged(() => Description);
            }
        }

        public string Color
        {
            get => _color;

            set
            {
                SetProperty(ref _color, value);
                RaisePropertyChanged(() => Description);
            }
        }

        /// <summary>
        /// With a blank mounting type, a range "R" and a color "C" give "R / C"; with a mounting
        /// type "M", the result is "R / M / C". A null part appears as an empty string between the
        /// slashes.
        /// </summary>
        public string Description => string.IsNullOrWhiteSpace(_mountingTypeName) ? _rangeName + " / " + _color : _rangeName + " / " + _mountingTypeName + " / " + _color;

        public IPlateFunction PlateFunction
        {
            get => _plateFunction;

            set
            {
                // The new value is dereferenced below without a check, so assigning null throws at
                // the Capacity read.
                SetProperty(ref _plateFunction, value);
                // A capacity above 1 is halved with integer division, so 4 gives 2 gangs and 3
                // gives 1; a capacity of 1 or less is kept as is. Going through the GangQuantity
                // setter also announces Label.
                GangQuantity = _plateFunction.Capacity > 1
                    ? _plateFunction.Capacity / 2
                    : _plateFunction.Capacity;
                // Any orientation other than Vertical leaves IsVertical false.
                IsVertical = _plateFunction.PlateOrientationType == PlateOrientationType.Vertical;
            }
        }

        public IPlateFunctionItem PlateFunctionItem { get; set; }

        public MvxCommand<DragGangItemViewModel> OnDragChangedCommand { get; set; }

        public ICommand GoToWiringAccessoriesPlateOrientationCommand { get; private set; }

        public MvxAsyncCommand<PlateItemViewModel> OnGoToWiringAccessoriesPlateOrientationCommand { get; set; }

        public bool IsObsolete { get; set; }

        private async Task DoGoToWiringAccessoriesPlateOrientationCommandAsync()
        {
            // Completes immediately when no handler is set.
            await (OnGoToWiringAccessoriesPlateOrientationCommand?.ExecuteAsync(this) ?? Task.CompletedTask);
        }
    }
}
