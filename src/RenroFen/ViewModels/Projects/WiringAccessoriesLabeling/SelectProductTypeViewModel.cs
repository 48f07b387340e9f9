/*
 * Shows the product types for a wiring-accessory labeling range chosen on another screen. Prepare
 * takes the range name from the navigation parameter, ViewAppearing fills Items with five fixed
 * product types, and SetupCommands binds ItemSelectedCommand to a handler that receives the tapped
 * item. The screen returns an EmptyResult, so nothing flows back to the screen that opened it.
 */
using System.Windows.Input;
using Acr.UserDialogs;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using RenroFen.Extensions;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Projects.WiringAccessoriesLabeling
{
    /// <summary>
    /// Takes a SelectProductTypeParameter as input and returns nothing of use to the caller.
    /// </summary>
    public class SelectProductTypeViewModel : BaseNavigationViewModel<SelectProductTypeParameter, EmptyResult>
    {

        #region Fields

        private ObservableCollection<WiringAccessoriesLabelingProductTypeItemViewModel> _items;
        private ICommand _itemSelectedCommand;
        /// <summary>
        /// Holds the range name copied from the parameter. It is set through SetProperty, so a
        /// bound view is notified when it changes.
        /// </summary>
        private string _wiringAccessoriesLabelingRangeName;

        #endregion


        #region Constructors

        public SelectProductTypeViewModel(IMvxLogProvider logProvider,
            IUserDialogs userDialogs,
            IMvxNavigationService navigationService,
            IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }

        #endregion

        #region Command Properties

        public string WiringAccessoriesLabelingRangeName
        {
            get => _wiringAccessoriesLabelingRangeName;
            set => SetProperty(ref _wiringAccessoriesLabelingRangeName, value);
        }

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }
        #endregion

        public ObservableCollection<WiringAccessoriesLabelingProductTypeItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        public override void Prepare(SelectProductTypeParameter parameter)
        {
            // The null-conditional lets a null parameter through: the range name then becomes null
            // instead of throwing.
            WiringAccessoriesLabelingRangeName = parameter?.WiringAccessoriesLabelingRangeName;
        }

        /// <summary>
        /// This runs each time the view appears. Items is replaced by a new collection each time,
        /// so any state on the previous item objects is dropped.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            Items = new ObservableCollection<WiringAccessoriesLabelingProductTypeItemViewModel>()
            {
                new WiringAccessoriesLabelingProductTypeItemViewModel()
                {
                    // Ids run from 1 to 5 in list order. The whole item object, not just its id,
                    // is what ItemSelectedCommand receives on a tap.
                    IdWiringAccessoriesLabelingProductType = 1,
                    Name = "Push button 2 gang",
                },
                new WiringAccessoriesLabelingProductTypeItemViewModel()
                {
                    IdWiringAccessoriesLabelingProductType = 2,
                    Name = "Push button 4 gang",
                },
                new WiringAccessoriesLabelingProductTypeItemViewModel()
                {
                    IdWiringAccessoriesLabelingProductType = 3,
                    Name = "Push button 6 gang",
                },
                new WiringAccessoriesLabelingProductTypeItemViewModel()
                {
                    IdWiringAccessoriesLabelingProductType = 4,
                    Name = "Lorem ipsum dolor sit amet, consectetur",
                },
                new WiringAccessoriesLabelingProductTypeItemViewModel()
                {
                    IdWiringAccessoriesLabelingProductType = 5,
                    Name = "Lorem ipsum dolor sit amet, consectetur 2",
                },
            };
        }

        /// <summary>
        /// Base setup runs first here. The item command is then created, with the base CanExecute
        /// as its guard.
        /// </summary>
        protected override void SetupCommands()
        {
            base.SetupCommands();

            this.ItemSelectedCommand =
                new MvxAsyncCommand<WiringAccessoriesLabelingProductTypeItemViewModel>(this.OnItemSelectedCommandAsync, this.CanExecute);
        }

        private async Task OnItemSelectedCommandAsync(WiringAccessoriesLabelingProductTypeItemViewModel selectedProductTypeItemViewModel)
        {
        }
    }
}
