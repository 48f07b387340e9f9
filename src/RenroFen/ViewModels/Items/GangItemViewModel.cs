/*
 * Bindable data for one gang entry: id, label, appliance text and image path notify views when
 * they change. The item also holds plain settable references to catalog and installation objects
 * and to commands set from outside. Its own GoToMechanismOptionCommand, created in the
 * constructor, passes this item to OnGoToMechanismOptionsCommand unless
 * IsGoToMechanismOptionDisabled is set.
 */
using System;
using System.Windows.Input;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Threading.Tasks;

namespace RenroFen.ViewModels.Items
{
    public class GangItemViewModel : MvxNotifyPropertyChanged
    {
        #region Constructor

        public GangItemViewModel()
        {
            GoToMechanismOptionCommand = new MvxAsyncCommand(DoGoToMechanismOptionCommand);
        }

        #endregion

        #region Properties

        private Int32 _id;
        public Int32 Id
        {
            get => _id;
            set => SetProperty(ref _id, value);
        }

        private string _label;
        public string Label
        {
            get => _label;
            set => SetProperty(ref _label, value);
        }

        private string _appliance;
        public string Appliance
        {
            get => _appliance;
            set => SetProperty(ref _appliance, value);
        }

        private string _imageFilePath;
        public string ImageFilePath
        {
            get => _imageFilePath;
            set => SetProperty(ref _imageFilePath, value);
        }

        /// <summary>
        /// These auto-properties raise no change notification, so bound views don't see later
        /// changes to them.
        /// </summary>
        public IWiringAccessoriesItemMechanismAssociation WiringAccessoriesItemMechanismAssociation { get; set; }
        public bool IsGoToMechanismOptionDisabled { get; set; }

        public Int32 SelectedIdWiringAccessoriesItem { get; set; }
        public bool CanBeMovedToOtherRoom { get; set; }

        public ICommand GoToMechanismOptionCommand { get; set; }

        public IPlateFunctionItem PlateFunctionItem { get; set; }

        public IMechanismFunction MechanismFunction { get; set; }

        /// <summary>
        /// The drag commands are only stored here for views to bind to; this class never runs them
        /// itself.
        /// </summary>
        public MvxCommand<DragGangItemViewModel> OnDragStartedCommand { get; set; }
        public MvxCommand<DragGangItemViewModel> OnDragChangedCommand { get; set; }
        public MvxAsyncCommand OnDragEndedCommand { get; set; }
        public MvxAsyncCommand<GangItemViewModel> OnDragEndedParameterCommand { get; set; }
        public MvxAsyncCommand<GangItemViewModel> OnGoToMechanismOptionsCommand { get; set; }

        public bool IsObsolete { get; set; }

        #endregion

        #region Methods

        private async Task DoGoToMechanismOptionCommand()
        {
            // The flag is read on each run, so changing it affects the next tap without rebuilding
            // the command.
            if (!IsGoToMechanismOptionDisabled)
            {
                await OnGoToMechanismOptionsCommand?.ExecuteAsync(this);
            }
        }

        #endregion
    }
}
