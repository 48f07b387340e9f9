/*
 * Builds a flat list for the current Room: section headers for mechanism groups, each followed by
 * rows for the fitted accessories under it. LoadItems replaces Items, adds the range entry through
 * the base class, then walks the room's item types. Top-level groups are mechanism types with no
 * input type, and their children are the types whose parent id matches the group. A child is shown
 * only if Room.WiringAccessoriesItems holds at least one instance of it. Depending on its input
 * type, a child becomes either one counted row or one row per fitted instance.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using IWiringAccessoriesItem = DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem;
using Message.Portable.Resources;
using MvvmCross.Navigation;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using System.Linq;

namespace RenroFen.ViewModels.Projects.WiringAccessories.RoomsOverview
{
    public class OverviewViewModel : TabListContentBaseViewModel
    {
        /// <summary>
        /// Used only to fill in a missing catalog item on specialized circuits.
        /// </summary>
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;

        public OverviewViewModel(
            ICurrentProjectService currentProjectService,
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IWiringAccessoriesItemRepository wiringAccessoriesItemRepository,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            ITextureRepository textureRepository,
            ILocalImageService localImageService,
            INavigationParameterService navigationParameterService,
            IAnalyticsService analyticsService)
            : base(navigationService, userDialogs, wiringAccessoriesRangeRepository, textureRepository, localImageService, navigationParameterService, analyticsService)
        {
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
        }

        #region TabListContentBaseViewModel Methods

        public override void LoadItems()
        {
            // A fresh collection is built on every load, so calling LoadItems again does not
            // duplicate rows.
            Items = new System.Collections.ObjectModel.ObservableCollection<MvvmCross.ViewModels.MvxNotifyPropertyChanged>();
            AddWiringAccessoriesRange();
            AddWiringAccessoriesItems();
        }

        #endregion TabListContentBaseViewModel Methods

        #region Auxiliary Methods

        private void AddWiringAccessoriesItems()
        {
            // Groups are ordered by their Order value, and a group none of whose children are
            // fitted in the room gets no header at all.
            foreach (var group in Room.WiringAccessoriesItemTypes.Where(item => item.WiringAccessoriesItem.ItemType == WiringAccessoriesItemType.Mechanism && item.WiringAccessoriesItem.InputType == WiringAccessoriesItemInputType.None).OrderBy(item => item.WiringAccessoriesItem.Order))
            {
                // Children are ordered by Order and kept only if they have at least one fitted
                // entry in the room; for example, a child type with zero instances is dropped,
                // while one with three stays.
                var children = Room.WiringAccessoriesItemTypes.Where(item => item.IdWiringAccessoriesItemParent == group.IdWiringAccessoriesItem).OrderBy(item => item.WiringAccessoriesItem.Order).Where(child => Room.WiringAccessoriesItems.Count(item => item.IdWiringAccessoriesItem == child.IdWiringAccessoriesItem) > 0).ToList();
                if (children.Any())
                {
                    Items.Add(new GenericSectionItemViewModel() { Title = group.WiringAccessoriesItem.Label });
                    foreach (var child in children)
                    {
                        AddChildToList(child);
                    }
                }
            }
        }

        private void AddChildToList(IWiringAccessoriesItem child)
        {
            // Input types not listed here, including None, add no row, even though the group
            // header has already been added.
            switch (child.WiringAccessoriesItem.InputType)
            {
                case WiringAccessoriesItemInputType.Multiple:
                    AddChildTypeMultiple(child);
                    break;
                case WiringAccessoriesItemInputType.ElectricConvectorHeater:
                case WiringAccessoriesItemInputType.ElectricRadiatorHeater:
                    AddChildTypeHeating(child);
                    break;
                case WiringAccessoriesItemInputType.Lighting:
                    AddChildTypeLighting(child);
                    break;
                case WiringAccessoriesItemInputType.Specialized:
                    AddChildTypeSpecialized(child);
                    break;
            }
        }

        private void AddChildTypeLighting(IWiringAccessoriesItem child)
        {
            // Each fitted lighting area gets its own row with quantity 1.
            // LightingAreaDetailsItemViewModel computes the five labels from that area, and the
            // information marker shows when the state is WithDifferences.
            var items = GetChildItemsFromRoom(child);
            foreach (var item in items)
            {
                var lightingArea = item as LightingAreaWiringAccessoriesItem;
                var vm = new LightingAreaDetailsItemViewModel(lightingArea);
                Items.Add(new GenericDetailsWithQuantityItemViewModel()
                {
                    Label = vm.Label,
                    SecondLabel = vm.SecondLabel,
                    ThirdLabel = vm.ThirdLabel,
                    FourthLabel = vm.FourthLabel,
                    FifthLabel = vm.FifthLabel,
                    Quantity = 1,
                    IsInformationVisible = lightingArea.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.WithDifferences
                });
            }
        }

        private void AddChildTypeSpecialized(IWiringAccessoriesItem child)
        {
            var items = GetChildItemsFromRoom(child);
            IList<SpecializedCircuitWiringAccessoriesItem> itemsSpecialized = new List<SpecializedCircuitWiringAccessoriesItem>();
            foreach (var item in items)
            {
                itemsSpecialized.Add(item as SpecializedCircuitWiringAccessoriesItem);
            }
            // Rows follow each circuit's Index rather than its position in the room's list.
            itemsSpecialized = itemsSpecialized.OrderBy(item => item.Index).ToList();
            foreach (var item in itemsSpecialized)
            {
                // A circuit without its catalog item gets it from the repository by id, and the
                // lookup result is stored on the room's own item object.
                if (item.WiringAccessoriesItem == null)
                {
                    item.WiringAccessoriesItem = _wiringAccessoriesItemRepository.FindById(item.IdWiringAccessoriesItem);
                }
                // The second label joins the appliance label and the caliber with an amps suffix;
                // for example, appliance Oven with caliber 32 gives "Oven 32 A".
                Items.Add(new GenericDetailsWithQuantityItemViewModel()
                {
                    Label = item.WiringAccessoriesItem?.Label,
                    SecondLabel = item.ApplianceLabel + " " + item.Caliber.ToString() + " A",
                    Quantity = 1,
                    IsInformationVisible = item.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.WithDifferences
                });
            }
        }

        private IEnumerable<IWiringAccessoriesItem> GetChildItemsFromRoom(IWiringAccessoriesItem child)
        {
            // Matches on the catalog item id, so every fitted instance of that type is returned.
            // The query is lazy and only runs when it is enumerated.
            return Room.WiringAccessoriesItems.Where(item => item.IdWiringAccessoriesItem == child.IdWiringAccessoriesItem);
        }

        private void AddChildTypeMultiple(IWiringAccessoriesItem child)
        {
            // Multiple-input types collapse into one row whose quantity counts the fitted
            // instances; for example, three fitted sockets of the same type give one row with
            // quantity 3.
            Items.Add(new GenericDetailsWithQuantityItemViewModel()
            {
                Label = child.WiringAccessoriesItem.Label,
                Quantity = Room.WiringAccessoriesItems.Count(item => item.IdWiringAccessoriesItem == child.IdWiringAccessoriesItem),
                IsInformationVisible = child.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.WithDifferences,
            });
        }

        /// <summary>
        /// Convector and radiator heaters share this path, with one row per fitted heater.
        /// </summary>
        private void AddChildTypeHeating(IWiringAccessoriesItem child)
        {
            var items = GetChildItemsFromRoom(child);
            foreach (var item in items)
            {
                var heatingItem = item as IHeatingWiringAccessoriesItem;

                // The second label is the heater's power followed by the watt abbreviation; for
                // example, Power 1500 gives "1500" plus that suffix.
                Items.Add(new GenericDetailsWithQuantityItemViewModel()
                {
                    Label = heatingItem.WiringAccessoriesItem.Label,
                    SecondLabel = heatingItem.Power.ToString() + Message.Portable.Resources.AppResources.WattAbbreviation,
                    Quantity = 1,
                    IsInformationVisible = heatingItem.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.WithDifferences,
                });
            }
        }

        #endregion Auxiliary Methods
    }
}
