/*
 * Lists five fixed wiring-accessory labeling ranges and, when one is tapped, opens the
 * product-type screen for it. The screen takes no parameter and returns an EmptyResult.
 * ViewAppearing rebuilds Items and SetupCommands binds ItemSelectedCommand.
 * OnItemSelectedCommandAsync copies the tapped item's id and name into a
 * SelectProductTypeParameter.
 */
using System;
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
    /// The base class is typed only by its result, so there is no Prepare: the screen needs no
    /// input.
    /// </summary>
    public class SelectRangeViewModel : BaseNavigationViewModelResult<EmptyResult>
    {

        #region Fields

        /// <summary>
        /// Holds the range rows. ViewAppearing replaces the collection rather than editing it.
        /// </summary>
        private ObservableCollection<WiringAccessoriesLabelingRangeItemViewModel> _items;
        private ICommand _itemSelectedCommand;

        #endregion


        #region Constructors

        public SelectRangeViewModel(IMvxLogProvider logProvider,
            IUserDialogs userDialogs,
            IMvxNavigationService navigationService,
            IAnalyticsService analyticsService)
            : base(logProvider, navigationService, userDialogs, analyticsService)
        {
        }

        #endregion

        #region Command Properties

        public ICommand ItemSelectedCommand
        {
            get => _itemSelectedCommand;
            set => SetProperty(ref _itemSelectedCommand, value);
        }

        #endregion

        public ObservableCollection<WiringAccessoriesLabelingRangeItemViewModel> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// Each time the view appears, the list is rebuilt from new item objects.
        /// </summary>
        public override void ViewAppearing()
        {
            base.ViewAppearing();
            Items = new ObservableCollection<WiringAccessoriesLabelingRangeItemViewModel>()
            {
                new WiringAccessoriesLabelingRangeItemViewModel()
                {
                    // Ids 1 to 5 follow list order. The id and Name of the tapped item are what
                    // get passed to the next screen.
                    IdWiringAccessoriesLabelingRange = 1,
                    Name = "gallery",
                },
                new WiringAccessoriesLabelingRangeItemViewModel()
                {
                    IdWiringAccessoriesLabelingRange = 2,
                    Name = "essensya",
                },
                new WiringAccessoriesLabelingRangeItemViewModel()
                {
                    IdWiringAccessoriesLabelingRange = 3,
                    Name = "KNX gallery",
                },
                new WiringAccessoriesLabelingRangeItemViewModel()
                {
                    IdWiringAccessoriesLabelingRange = 4,
                    Name = "cubyko",
                },
                new WiringAccessoriesLabelingRangeItemViewModel()
                {
                    IdWiringAccessoriesLabelingRange = 5,
                    Name = "ateha",
                },
            };
        }

        protected override void SetupCommands()
        {
            base.SetupCommands();

            // As an MvxAsyncCommand guarded by the base CanExecute, it runs the handler below and
            // awaits the navigation the handler starts.
            this.ItemSelectedCommand =
                new MvxAsyncCommand<WiringAccessoriesLabelingRangeItemViewModel>(this.OnItemSelectedCommandAsync, this.CanExecute);
        }

        /// <summary>
        /// Awaiting the typed Navigate call means this task finishes only when
        /// SelectProductTypeViewModel closes with its EmptyResult. The range name travels as
        /// WiringAccessoriesLabelingRangeName, which that screen's Prepare copies into its own
        /// property.
        /// </summary>
        private async Task OnItemSelectedCommandAsync(WiringAccessoriesLabelingRangeItemViewModel selectedRangeItemViewModel)
        {
            await this.NavigationService.Navigate<SelectProductTypeViewModel, SelectProductTypeParameter, EmptyResult>
                (new SelectProductTypeParameter {
                        IdWiringAccessoriesLabelingRange = selectedRangeItemViewModel.IdWiringAccessoriesLabelingRange,
                        WiringAccessoriesLabelingRangeName = selectedRangeItemViewModel.Name,
                });
        }
    }
}
