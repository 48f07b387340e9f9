/*
 * Abstract base for the content of one tab in a room overview. It holds the room being shown as a
 * bindable property and leaves it to each subclass to load its own items.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.WiringAccessories.RoomsOverview
{
    public abstract class TabContentBaseViewModel : BaseViewModel
    {
        #region Variables

        private IRoom _room;

        #endregion

        #region Constructors

        public TabContentBaseViewModel(
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService
        ) : base(
            navigationService,
            userDialogs,
            analyticsService
        )
        {
        }

        #endregion

        #region Properties


        /// <summary>
        /// Raises change notification on set. Subclasses read this room when they build their
        /// items.
        /// </summary>
        public IRoom Room
        {
            get => _room;
            set => SetProperty(ref _room, value);
        }



        #endregion

        #region Methods

        /// <summary>
        /// Each concrete tab builds its own content here.
        /// </summary>
        public abstract void LoadItems();

        #endregion
    }
}
