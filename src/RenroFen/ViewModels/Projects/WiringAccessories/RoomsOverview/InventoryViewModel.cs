/*
 * Builds and maintains the inventory list for one room and turns taps on its rows into changes to
 * the room's wiring accessories. LoadItems derives the rows from Room: a section header per group,
 * then socket counters, add rows, and detail rows for specialized circuits, lighting areas and
 * heating items. Taps arrive through OnItemSelectedAsync, deletions through the shared
 * DeleteItemCommand, and socket count changes through a messenger subscription opened in
 * OnViewAppeared and closed in ViewDestroy. Adding and removing room items always goes through the
 * wiring accessories service, and most such changes then publish
 * WiringAccessoriesProductChangeMessage. The insert logic assumes each add row is directly
 * followed by its detail rows in ascending Index order.
 */
using Acr.UserDialogs;

using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using IWiringAccessoriesItem = DataLayer.Portable.Installation.WiringAccessoriesItems.IWiringAccessoriesItem;

using Message.Portable.Resources;

using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;

using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

namespace RenroFen.ViewModels.Projects.WiringAccessories.RoomsOverview
{
    /// <summary>
    /// Room, Items, UserDialogs, NavigationService, AnalyticsService and AddWiringAccessoriesRange
    /// are not declared here and come from the base class. Items is rebuilt from scratch by
    /// LoadItems, while the add, delete and quantity handlers edit it in place.
    /// </summary>
    public class InventoryViewModel : TabListContentBaseViewModel
    {
        private readonly ICurrentProjectService _currentProjectService;

        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;


        private readonly IMvxMessenger _messenger;

        private readonly IWiringAccessoriesService _wiringAccessoriesService;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly IProjectExportService _exportService;

        private IProductRepository _productRepository;

        /// <summary>
        /// SetProperty raises a property change notification only when the new value differs from
        /// the stored one.
        /// </summary>
        private WiringAccessoriesProductModel _selectedWiringAccessoryProduct;
        public WiringAccessoriesProductModel SelectedWiringAccessoryProduct
        {
            get => _selectedWiringAccessoryProduct;
            set => SetProperty(ref _selectedWiringAccessoryProduct, value);
        }

        private ICommand _deleteItemCommand;
        /// <summary>
        /// Created on first access and then reused. Every detail row built in this class gets this
        /// same instance and passes itself as the parameter, so OnDeleteItemAsync has to tell row
        /// kinds apart by their runtime type.
        /// </summary>
        public ICommand DeleteItemCommand => _deleteItemCommand ?? (_deleteItemCommand = new MvxAsyncCommand<MvxNotifyPropertyChanged>(OnDeleteItemAsync));

        /// <summary>
        /// Several dependencies (range, texture and image repositories, analytics) are only handed
        /// to the base class. NavigationService and AnalyticsService used further down come from
        /// there, and navigationParameterService is both passed on and kept here.
        /// </summary>
        public InventoryViewModel(
            ICurrentProjectService currentProjectService,
            IMvxNavigationService navigationService,
            IProductRepository productRepository,
            IWiringAccessoriesItemRepository wiringAccessoriesItemRepository,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository,
            ITextureRepository textureRepository,
            ILocalImageService localImageService,
            IUserDialogs userDialogs,
            IMvxMessenger messenger,
            INavigationParameterService navigationParameterService,
            IAnalyticsService analyticsService,
            IProjectExportService projectExportService,
            IWiringAccessoriesService wiringAccessoriesService)
            : base(navigationService, userDialogs, wiringAccessoriesRangeRepository, textureRepository, localImageService, navigationParameterService, analyticsService)
        {
            _currentProjectService = currentProjectService;

            _productRepository = productRepository;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _messenger = messenger;
            _wiringAccessoriesService = wiringAccessoriesService;
            _navigationParameterService = navigationParameterService;
            _exportService = projectExportService;
        }

        /// <summary>
        /// Does nothing when no subscription is active. Setting _token back to null means a second
        /// call, for example from ViewDestroy after an earlier OnViewAppeared cleanup, does not
        /// unsubscribe the same token twice.
        /// </summary>
        private void TryToRemoveToken()
        {
            if (_token != null)
            {
                _messenger.Unsubscribe<RenroFen.Messages.GenericQuantityItemQuantityChangedMessage>(_token);
                _token = null;
            }
        }

        /// <summary>
        /// Holds the quantity-change subscription created in OnViewAppeared; null while none is
        /// active.
        /// </summary>
        private MvxSubscriptionToken _token;

        public override void LoadItems()
        {
            // A new collection replaces the old one instead of clearing it, so rows inserted by
            // the add handlers disappear too. AddAdditionalItemAsync relies on this full rebuild
            // to refresh the list.
            Items = new System.Collections.ObjectModel.ObservableCollection<MvxNotifyPropertyChanged>();

            // The inherited range rows are added first, so they sit above every group section.
            AddWiringAccessoriesRange();

            // Only entries that are both a Group and of Label input type become section headers.
            // Their children are found by matching IdWiringAccessoriesItemParent to the group's
            // id, so an entry whose parent is not such a group never appears.
            foreach (var group in Room.WiringAccessoriesItemTypes
                .Where(item => item.WiringAccessoriesItem.ItemType == WiringAccessoriesItemType.Group && item.WiringAccessoriesItem.InputType == WiringAccessoriesItemInputType.Label)
                .OrderBy(item => item.WiringAccessoriesItem.Order))
            {
                Items.Add(new GenericSectionItemViewModel { Title = group.WiringAccessoriesItem.Label });

                // The null-conditional Order lets children whose definition has not been loaded
                // yet be sorted without throwing; AddChildToList loads that definition afterwards.
                foreach (var child in Room.WiringAccessoriesItemTypes
                    .Where(item => item.IdWiringAccessoriesItemParent == group.IdWiringAccessoriesItem)
                    .OrderBy(item => item.WiringAccessoriesItem?.Order))
                {
                    AddChildToList(child);
                }
            }
        }

        /// <summary>
        /// Chooses the rows for one child by its input type. Input types not handled in the switch
        /// add nothing.
        /// </summary>
        private void AddChildToList(IWiringAccessoriesItem child)
        {
            // The definition is loaded on demand and stored back on the child, so later loads and
            // the quantity handler can read it without another repository lookup.
            if (child.WiringAccessoriesItem == null)
            {
                child.WiringAccessoriesItem = _wiringAccessoriesItemRepository.FindById(child.IdWiringAccessoriesItem);
            }

            switch (child.WiringAccessoriesItem.InputType)
            {
                case WiringAccessoriesItemInputType.Sockets:
                    // The counter shows how many placed items share this definition id; three
                    // matching items in Room.WiringAccessoriesItems give a row starting at 3.
                    int count = Room.WiringAccessoriesItems.Count(item => item.IdWiringAccessoriesItem == child.IdWiringAccessoriesItem);
                    // An optional socket with nothing placed gets no row. The quantity handler
                    // removes a row once an optional socket drops to zero, which keeps the list
                    // consistent with this rule.
                    if (child.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.Optional && count == 0)
                    {
                        break;
                    }
                    // Built through the IoC container, so its constructor dependencies are
                    // injected, unlike the other row types here, which are created with new.
                    WiringAccessoriesApplianceItemViewModel applianceItemViewModel = Mvx.IoCProvider.IoCConstruct<WiringAccessoriesApplianceItemViewModel>();
                    applianceItemViewModel.Label = child.WiringAccessoriesItem.Label;
                    applianceItemViewModel.IdWiringAccessoriesItem = child.IdWiringAccessoriesItem;
                    applianceItemViewModel.SetQuantitySilently(count);
                    // IsInformationVisible doubles as the optional marker; the quantity handler
                    // reads it to decide whether to ask for confirmation and whether to remove the
                    // row at zero.
                    applianceItemViewModel.IsInformationVisible = child.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.Optional;
                    Items.Add(applianceItemViewModel);
                    break;
                case WiringAccessoriesItemInputType.SpezializedCircuit:

                    Items.Add(new AddSpecializedCircuitItemViewModel
                    {
                        Label = child.WiringAccessoriesItem.Label,
                        IdWiringAccessoriesItem = child.IdWiringAccessoriesItem,
                    });

                    // Deferred query; it runs when the loop below enumerates it, against the room
                    // items as they are at that moment.
                    IEnumerable<IWiringAccessoriesItem> childItems = GetChildItemsFromRoom(child);

                    IList<SpecializedCircuitWiringAccessoriesItem> filteredList = new List<SpecializedCircuitWiringAccessoriesItem>();
                    foreach (var item in childItems)
                    {
                        filteredList.Add(item as SpecializedCircuitWiringAccessoriesItem);
                    }
                    // Sorting by Index gives each add row its detail rows in ascending Index
                    // order, which the insert search in AddNewSpecializedCircuit depends on.
                    filteredList = filteredList.OrderBy(item => item.Index).ToList();

                    foreach (var item in filteredList)
                    {
                        Items.Add(new SpecializedCircuitsDetailsItemViewModel(item)
                        {
                            IsDeletable = true,
                            DeleteItemCommand = DeleteItemCommand,
                            IsInformationVisible = item.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.Optional
                        });
                    }
            
                    break;
                case WiringAccessoriesItemInputType.LightingArea:
                    AddLightingAreaItem(child);
                    break;
                case WiringAccessoriesItemInputType.CoolingHeatingPower:
                case WiringAccessoriesItemInputType.ControlCurrent:
                    // The add row gets a definition read fresh from the repository rather than the
                    // child's. AddNewUnderfloorHeatingAsync later uses its Id and InputType to
                    // pick the limit and to create new items.
                    Items.Add(new AddHeatingItemViewModel
                    {
                        Label = child.WiringAccessoriesItem.Label,
                        WiringAccessoriesItem = _wiringAccessoriesItemRepository.FindById(child.IdWiringAccessoriesItem),
                    });

                    IEnumerable<IWiringAccessoriesItem> heatingItems = GetChildItemsFromRoom(child);

                    IList<IHeatingWiringAccessoriesItem> filteredHeatingList = new List<IHeatingWiringAccessoriesItem>();
                    foreach (var item in heatingItems)
                    {
                        filteredHeatingList.Add(item as IHeatingWiringAccessoriesItem);
                    }
                    // Same ascending Index order as for specialized circuits, needed by the insert
                    // search in AddNewUnderfloorHeatingAsync.
                    filteredHeatingList = filteredHeatingList.OrderBy(item => item.Index).ToList();
                    foreach (var item in filteredHeatingList)
                    {
                        Items.Add(new WiringAccessoriesHeatingPowerItemViewModel(item)
                        {
                            IsDeletable = true,
                            DeleteItemCommand = DeleteItemCommand,
                            IsInformationVisible = item.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.Optional,
                        });

                    }
                    break;
                case WiringAccessoriesItemInputType.AdditionalSockets:
                    // Gets no detail rows here. Selecting it opens a separate page, and the whole
                    // list is rebuilt when that page returns.
                    Items.Add(new AddAdditionalItemViewModel
                    {
                        Label = child.WiringAccessoriesItem.Label,
                        IdWiringAccessoriesItem = child.IdWiringAccessoriesItem,
                    });
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Adds the lighting-area add row followed by one detail row per placed lighting item.
        /// These rows keep the order of Room.WiringAccessoriesItems and are not sorted by Index.
        /// </summary>
        private void AddLightingAreaItem(IWiringAccessoriesItem child)
        {
            Items.Add(new AddLightingAreaItemViewModel
            {
                Label = child.WiringAccessoriesItem.Label,
                IdWiringAccessoriesItem = child.IdWiringAccessoriesItem,
                WiringAccessoriesItem = child.WiringAccessoriesItem,
            });

            IEnumerable <IWiringAccessoriesItem> childItems = GetChildItemsFromRoom(child);
            foreach (var item in childItems)
            {
                var lightingItem = item as LightingAreaWiringAccessoriesItem;
                Items.Add(new LightingAreaDetailsItemViewModel(lightingItem)
                {
                    IsDeletable = true,
                    DeleteItemCommand = DeleteItemCommand,
                    IsInformationVisible = item.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.Optional,
                });
            }
            // Published once for each lighting-area child on every LoadItems call, in addition to
            // the messages sent by the add and delete handlers.
            _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
        }

        /// <summary>
        /// Matches on definition id only. Callers cast the results to the concrete item type they
        /// expect.
        /// </summary>
        private IEnumerable<IWiringAccessoriesItem> GetChildItemsFromRoom(IWiringAccessoriesItem child)
        {
            return Room.WiringAccessoriesItems.Where(item => item.IdWiringAccessoriesItem == child.IdWiringAccessoriesItem);
        }

        /// <summary>
        /// Only the three detail row types are handled and any other row is ignored. Each delete
        /// helper shows its own confirmation before changing anything.
        /// </summary>
        private async Task OnDeleteItemAsync(MvxNotifyPropertyChanged item)
        {
            switch (item)
            {
                case SpecializedCircuitsDetailsItemViewModel specializedCircuitsItem:
                    {
                        await DeleteSpecializedCircuitAsync(item);
                        break;
                    }
                case LightingAreaDetailsItemViewModel lightingItem:
                    {
                        await DeleteLightingAreaAsync(item);
                        break;
                    }
                case WiringAccessoriesHeatingPowerItemViewModel heatingItem:
                    {
                        await DeleteHeatingItemAsync(item);
                        break;
                    }
            }
        }

        /// <summary>
        /// The base teardown runs first and always receives true, whatever the caller passed.
        /// Removing the token afterwards stops this list from reacting to quantity changes once the
        /// view is gone.
        /// </summary>
        public override void ViewDestroy(bool viewFinishing = true)
        {
            base.ViewDestroy(true);

            TryToRemoveToken();
        }

        /// <summary>
        /// Any earlier subscription is dropped before subscribing, so appearing several times
        /// leaves exactly one active handler.
        /// </summary>
        public void OnViewAppeared()
        {
            TryToRemoveToken();

            _token = _messenger.Subscribe<GenericQuantityItemQuantityChangedMessage>(OnGenericQuantityItemQuantityChangedMessageAsync);
        }

        /// <summary>
        /// async void because the messenger callback returns nothing, so exceptions here are not
        /// awaited by any caller. Messages from senders other than appliance rows are ignored.
        /// </summary>
        private async void OnGenericQuantityItemQuantityChangedMessageAsync(GenericQuantityItemQuantityChangedMessage message)
        {
            if (message?.Sender is WiringAccessoriesApplianceItemViewModel applianceItem)
            {
                // A rise in quantity takes the add path. An unchanged quantity falls through to
                // the remove branch.
                if (message.PreviousQuantity < message.CurrentQuantity)
                {
                    // Looks up the socket definition through the room's item type list; the new
                    // item carries both that definition and its id.
                    var item = Room.WiringAccessoriesItemTypes.FirstOrDefault(socketWiringAccessoriesItemType => socketWiringAccessoriesItemType.IdWiringAccessoriesItem == applianceItem.IdWiringAccessoriesItem).WiringAccessoriesItem;
                    SocketWiringAccessoriesItem socketWiringAccesoriesItem = new SocketWiringAccessoriesItem()
                    {
                        IdWiringAccessoriesItem = applianceItem.IdWiringAccessoriesItem,
                        WiringAccessoriesItem = item
                    };
                    // The service receives the new total. If it returns false, the user is warned
                    // and the call is repeated with the extra true argument. If that also fails,
                    // the counter is reset to the previous value so the display matches the room.
                    if (!_wiringAccessoriesService.AddNewSocketItemToRoom(Room, socketWiringAccesoriesItem, message.CurrentQuantity))
                    {
                        await UserDialogs.AlertAsync(AppResources.InventoryScreenProductAddedToDefaultRangeMessage, AppResources.GlobalWarning);

                        if (!_wiringAccessoriesService.AddNewSocketItemToRoom(Room, socketWiringAccesoriesItem, message.CurrentQuantity, true))
                        {
                            (message.Sender as GenericQuantityItemViewModel)?.SetQuantitySilently(message.PreviousQuantity);
                        }
                    }
                }
                else
                {
                    // An optional socket going to zero needs confirmation; on cancel the old count
                    // is restored and nothing else happens.
                    if (applianceItem.IsInformationVisible && message.CurrentQuantity == 0)
                    {
                        if (!await UserDialogs.ConfirmAsync(AppResources.RoomsOverviewInventoryObsoleteProductMessage, AppResources.RoomsOverviewInventoryObsoleteProduct, AppResources.GlobalConfirm, AppResources.GlobalCancel))
                        {
                            applianceItem.SetQuantitySilently(message.PreviousQuantity);
                            return;
                        }
                    }
                    // Removes exactly one record, the last matching one, per message. Going from 3
                    // to 2 removes one of the three placed items. A change message is published
                    // only if something was actually removed.
                    var lastOrDefault = Room.WiringAccessoriesItems.LastOrDefault(item => item.IdWiringAccessoriesItem == applianceItem.IdWiringAccessoriesItem);
                    if (lastOrDefault != null)
                    {
                        _wiringAccessoriesService.RemoveItemFromRoom(Room, lastOrDefault);
                        _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
                    }

                    // Mirrors LoadItems, which does not show optional sockets with a zero count.
                    if (applianceItem.IsInformationVisible && message.CurrentQuantity == 0)
                    {
                        Items.Remove(applianceItem);
                    }
                }
            }
        }

        #region Navigation

        /// <summary>
        /// Opens the lighting details page seeded with the row's current values and applies its
        /// result when one comes back.
        /// </summary>
        private async Task GoToLightingApplianceDetailsAsync(LightingAreaDetailsItemViewModel lightingAreaDetails)
        {
            LightingAreaDetailsParameter parameter = new LightingAreaDetailsParameter
            {
                IdLocation = Room.IdLocation,
                IdWiringAccsessoriesItem = lightingAreaDetails.IdWiringAccessoriesItem,
                IdLightingArea = lightingAreaDetails.IdLightingArea,
                IdWiringAccessoriesCommand = lightingAreaDetails.IdWiringAccessoriesCommand,
                ControlPointCount = lightingAreaDetails.ControlPointCount,
                LightingPointCount = lightingAreaDetails.LightingPointCount,
                LightingSpotCount = lightingAreaDetails.LightingSpotCount
            };

            var result = await NavigationService
                .Navigate<LightingApplianceDetailsViewModel, LightingAreaDetailsParameter, LightingAreaDetailsResult>(parameter);

            // A null result leaves both the row and the room untouched.
            if (result != null)
            {
                var lightingAreaWiringAccessoriesItem = lightingAreaDetails.LightingAreaWiringAccessoriesItem;
                if (lightingAreaWiringAccessoriesItem != null)
                {
                    // These fields are copied onto the placed item. The control point count and
                    // command id are not set on the item here; they go only to the service through
                    // UpdateLightingItem.
                    lightingAreaWiringAccessoriesItem.IdLightingArea = result.IdLightingArea;
                    lightingAreaWiringAccessoriesItem.CommandLabel = result.CommandLabel;
                    lightingAreaWiringAccessoriesItem.LightingPointCount = result.LightingPointCount;
                    lightingAreaWiringAccessoriesItem.LightingSpotCount = result.LightingSpotCount;
                    lightingAreaWiringAccessoriesItem.LightingAreaLabel = result.LocationLabel;

                    _wiringAccessoriesService.UpdateLightingItem(Room, lightingAreaWiringAccessoriesItem, result.ControlPointCount, result.IdWiringAccessoriesCommand);
                }
                // The row is refreshed from the item so its display reflects the edited values.
                lightingAreaDetails.Init(lightingAreaWiringAccessoriesItem);
            }
        }

        /// <summary>
        /// Opens the specialized circuit page and copies the chosen appliance and amperage back
        /// onto the row and its placed item.
        /// </summary>
        private async Task GoToSpecializedCircuitDetailsAsync(SpecializedCircuitsDetailsItemViewModel
            specializedCircuitsDetailsItemViewModel)
        {
            SpecializedCircuitDetailsParameter parameter = new SpecializedCircuitDetailsParameter
            {
                Appliance = specializedCircuitsDetailsItemViewModel.Label,
                IdAppliance = specializedCircuitsDetailsItemViewModel.WiringAccessoriesItem.WiringAccessoriesItem.IdAppliance,
                Amperage = specializedCircuitsDetailsItemViewModel.Amperage,
            };

            var result = await NavigationService
                .Navigate<SpecializedCircuitDetailsViewModel, SpecializedCircuitDetailsParameter,
                    SpecializedCircuitDetailsResult>(parameter);

            if (result != null)
            {
                specializedCircuitsDetailsItemViewModel.Label = result.Appliance;
                // With an amperage of 16, for example, the second label becomes "16 A".
                specializedCircuitsDetailsItemViewModel.SecondLabel = $"{result.Amperage} {"A"}";
                specializedCircuitsDetailsItemViewModel.Amperage = result.Amperage;
                // These values are written straight onto the placed item. No service call or
                // change message follows this edit.
                specializedCircuitsDetailsItemViewModel.WiringAccessoriesItem.ApplianceLabel = result.Appliance;
                specializedCircuitsDetailsItemViewModel.WiringAccessoriesItem.Caliber = result.Amperage;
            }
        }

        private async Task GoToHeatingPowerAsync(WiringAccessoriesHeatingPowerItemViewModel heatingPowerItemViewModel)
        {
            var parameter = new HeatingPowerParameter { Title = heatingPowerItemViewModel.Label, PowerLevel = heatingPowerItemViewModel.PowerLevel };
            // Any input type other than CoolingHeatingPower, including a null item or definition,
            // is tracked as "Underfloor".
            var isConvector = heatingPowerItemViewModel.HeatingWiringAccessories?.WiringAccessoriesItem?.InputType == WiringAccessoriesItemInputType.CoolingHeatingPower;

            AnalyticsService.TrackEvent("HeatingPowerDetails", new Dictionary<string, string>
            {
                { "Type", isConvector ? "Convector" : "Underfloor" }
            });
            var result = await NavigationService
                .Navigate<HeatingPowerViewModel, HeatingPowerParameter, HeatingPowerResult>(parameter);

            if (result != null)
            {
                // The power level is stored on both the row and the placed item. No service call
                // or change message follows.
                heatingPowerItemViewModel.PowerLevel = result.PowerLevel;
                heatingPowerItemViewModel.HeatingWiringAccessories.Power = result.PowerLevel;
            }
        }

        #endregion

        /// <summary>
        /// After confirmation, removes the row and its placed item and announces the change.
        /// </summary>
        private async Task DeleteSpecializedCircuitAsync(MvxNotifyPropertyChanged item)
        {
            if (await UserDialogs.ConfirmAsync(AppResources.RoomsOverviewInventoryDeleteSpecializedCircuit,
                okText: AppResources.GlobalOK, cancelText: AppResources.GlobalCancel))
            {
                // The row leaves the list before the placed item is removed. The change message is
                // published even if the row is not of the expected type.
                Items.Remove(item);
                if (item is SpecializedCircuitsDetailsItemViewModel itemToRemove)
                {
                    _wiringAccessoriesService.RemoveItemFromRoom(Room, itemToRemove.WiringAccessoriesItem);
                }

                _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
            }
        }

        private async Task DeleteLightingAreaAsync(MvxNotifyPropertyChanged lightingItem)
        {
            var lightingItemToRemove = lightingItem as LightingAreaDetailsItemViewModel;
            if (lightingItemToRemove != null &&
                await UserDialogs.ConfirmAsync(AppResources.RoomsOverviewInventoryDeleteLightingArea,
                    okText: AppResources.GlobalOK, cancelText: AppResources.GlobalCancel))
            {
                Items.Remove(lightingItemToRemove);

                // A lighting item is identified by definition id, Index and IdLightingArea
                // together, so two areas that share an Index are told apart.
                var lightingItemToRemoveWiringAccessory = Room.WiringAccessoriesItems.
                    FirstOrDefault(item => item.IdWiringAccessoriesItem == lightingItemToRemove.IdWiringAccessoriesItem && item.Index == lightingItemToRemove.Index &&
                    (item as ILightingAreaWiringAccessoriesItem).IdLightingArea == lightingItemToRemove.IdLightingArea);

                if (lightingItemToRemoveWiringAccessory != null)
                {
                    _wiringAccessoriesService.RemoveItemFromRoom(Room, lightingItemToRemoveWiringAccessory);
                }

                // Published after any confirmed deletion, even when no matching placed item was
                // found.
                _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
            }

        }

        private async Task DeleteHeatingItemAsync(MvxNotifyPropertyChanged heatingItem)
        {
            var heatingItemToRemove = heatingItem as WiringAccessoriesHeatingPowerItemViewModel;
            if (heatingItemToRemove != null &&
                await UserDialogs.ConfirmAsync(AppResources.RoomsOverviewInventoryDeleteHeatingAppliance,
                    okText: AppResources.GlobalOK, cancelText: AppResources.GlobalCancel))
            {
                Items.Remove(heatingItemToRemove);

                // Heating items are matched on definition id and Index only.
                var heatingItemToRemoveWiringAccessory = Room.WiringAccessoriesItems.
                    FirstOrDefault(item => item.IdWiringAccessoriesItem == heatingItemToRemove.IdWiringAccessoriesItem && item.Index == heatingItemToRemove.Index);

                if (heatingItemToRemoveWiringAccessory != null)
                {
                    _wiringAccessoriesService.RemoveItemFromRoom(Room, heatingItemToRemoveWiringAccessory);
                }

                _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
            }

        }

        /// <summary>
        /// Checks the limit, asks the service for a new circuit (retrying with the extra true
        /// argument after a warning), then inserts its row in Index order under the add row.
        /// </summary>
        private async Task AddNewSpecializedCircuit(AddSpecializedCircuitItemViewModel addItemViewModel)
        {
            // The limit is counted from detail rows currently in Items with the same definition
            // id, not from the room's items.
            if (Items.OfType<SpecializedCircuitsDetailsItemViewModel>().Count(item => item.IdWiringAccessoriesItem == addItemViewModel.IdWiringAccessoriesItem) >= _wiringAccessoriesService.MaximumSpecializedCircuits)
            {
                await UserDialogs.AlertAsync(AppResources.RoomsOverviewInventoryMaxSpecializedCircuits);
                return;
            }

            // The repository is resolved from the container here instead of using the injected
            // field; both are looked up by IoCProvider and constructor injection respectively.
            var itemRepository = Mvx.IoCProvider.Resolve<IWiringAccessoriesItemRepository>();
            var newItem = itemRepository.FindById(addItemViewModel.IdWiringAccessoriesItem);
            // A null return means nothing was added. The user is warned and the call is repeated
            // with the extra true argument.
            var addedItem = _wiringAccessoriesService.AddNewSpecializedItemToRoom(Room, newItem);

            if (addedItem == null)
            {
                await UserDialogs.AlertAsync(AppResources.InventoryScreenProductAddedToDefaultRangeMessage, AppResources.GlobalWarning);
                addedItem = _wiringAccessoriesService.AddNewSpecializedItemToRoom(Room, newItem, true);
            }

            if (addedItem != null)
            {
                MvxNotifyPropertyChanged insertIndex = addItemViewModel;
                // Walks the consecutive detail rows after the add row while their Index is below
                // the new one. For rows with Index 0, 1 and 3 and a new Index of 2, the walk stops
                // at 3 and the new row goes after the row with Index 1. With no smaller rows, it
                // goes directly under the add row.
                var lastOrDefault = Items.SkipWhile(item => item != addItemViewModel).Skip(1).TakeWhile(item =>
                    item is SpecializedCircuitsDetailsItemViewModel section &&
                    section.Index < addedItem.Index).LastOrDefault();
                if (lastOrDefault != null)
                {
                    insertIndex = lastOrDefault;
                }

                // Inserting at the anchor's position plus one keeps the detail rows in ascending
                // Index order.
                var index = Items.IndexOf(insertIndex) + 1;
                Items.Insert(index,
                    new SpecializedCircuitsDetailsItemViewModel(addedItem)
                    {
                        IsDeletable = true,
                        DeleteItemCommand = DeleteItemCommand,
                        IsInformationVisible = addedItem.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.Optional
                    });
                _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
            }
        }

        /// <summary>
        /// Same flow as AddNewSpecializedCircuit for heating items, with a limit that depends on
        /// the heating kind.
        /// </summary>
        private async Task AddNewUnderfloorHeatingAsync(AddHeatingItemViewModel addHeatingItemViewModel)
        {
            var countExisting = Items.OfType<WiringAccessoriesHeatingPowerItemViewModel>().Count(item => item.IdWiringAccessoriesItem == addHeatingItemViewModel.WiringAccessoriesItem.Id);
            // ControlCurrent definitions use the underfloor limit and every other input type uses
            // the convector limit.
            var countMax = addHeatingItemViewModel.WiringAccessoriesItem.InputType == WiringAccessoriesItemInputType.ControlCurrent ? _wiringAccessoriesService.MaximumUnderfloorHeating : _wiringAccessoriesService.MaximumConvectorHeating;
            if (countExisting >= countMax)
            {
                await UserDialogs.AlertAsync(AppResources.RoomsOverviewInventoryMaxHeatingItems);
                return;
            }

            var newItem = addHeatingItemViewModel.WiringAccessoriesItem;

            if (newItem == null)
            {
                var itemRepository = Mvx.IoCProvider.Resolve<IWiringAccessoriesItemRepository>();
                newItem = itemRepository.FindById(addHeatingItemViewModel.WiringAccessoriesItem.Id);
            }


            // The definition taken from the add row is the one loaded from the repository in
            // AddChildToList.
            var addedItem = _wiringAccessoriesService.AddNewHeatingItemToRoom(Room, newItem);

            if (addedItem == null)
            {
                await UserDialogs.AlertAsync(AppResources.InventoryScreenProductAddedToDefaultRangeMessage, AppResources.GlobalWarning);
                addedItem = _wiringAccessoriesService.AddNewHeatingItemToRoom(Room, newItem, true);
            }

            if (addedItem != null)
            {
                MvxNotifyPropertyChanged insertIndex = addHeatingItemViewModel;
                // Same insert search as for specialized circuits; it needs the heating rows after
                // the add row to be in ascending Index order.
                var lastOrDefault = Items.SkipWhile(item => item != addHeatingItemViewModel).Skip(1).TakeWhile(item =>
                    item is WiringAccessoriesHeatingPowerItemViewModel section &&
                    section.Index < addedItem.Index).LastOrDefault();
                if (lastOrDefault != null)
                {
                    insertIndex = lastOrDefault;
                }

                var index = Items.IndexOf(insertIndex) + 1;
                Items.Insert(index,
                    new WiringAccessoriesHeatingPowerItemViewModel(addedItem)
                    {
                        IsDeletable = true,
                        DeleteItemCommand = DeleteItemCommand,
                        IsInformationVisible = addedItem.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.Optional,
                    });
                _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
            }
        }

        /// <summary>
        /// Same flow as the other add handlers, applied to lighting areas.
        /// </summary>
        private async Task AddNewLightingAreaAsync(AddLightingAreaItemViewModel addItemViewModel)
        {
            if (Items.OfType<LightingAreaDetailsItemViewModel>().Count(item => item.IdWiringAccessoriesItem == addItemViewModel.IdWiringAccessoriesItem) >= _wiringAccessoriesService.MaximumLightingAreas)
            {
                await UserDialogs.AlertAsync(AppResources.RoomsOverviewInventoryMaxLightingAreas);
                return;
            }

            // The definition is read from the repository by the add row's id before the service
            // creates the placed item.
            var itemRepository = Mvx.IoCProvider.Resolve<IWiringAccessoriesItemRepository>();
            var newItem = itemRepository.FindById(addItemViewModel.IdWiringAccessoriesItem);
            var addedItem = _wiringAccessoriesService.AddNewLightingItemToRoom(Room, newItem);

            if (addedItem == null)
            {
                await UserDialogs.AlertAsync(AppResources.InventoryScreenProductAddedToDefaultRangeMessage, AppResources.GlobalWarning);
                addedItem = _wiringAccessoriesService.AddNewLightingItemToRoom(Room, newItem, true);
            }

            if (addedItem != null)
            {
                MvxNotifyPropertyChanged insertIndex = addItemViewModel;
                // Same insert search. Lighting rows are not sorted by Index in LoadItems, so the
                // walk stops at the first row whose Index is not below the new one.
                var lastOrDefault = Items.SkipWhile(item => item != addItemViewModel).Skip(1).TakeWhile(item =>
                    item is LightingAreaDetailsItemViewModel section &&
                    section.Index < addedItem.Index).LastOrDefault();
                if (lastOrDefault != null)
                {
                    insertIndex = lastOrDefault;
                }

                var index = Items.IndexOf(insertIndex) + 1;
                Items.Insert(index,
                    new LightingAreaDetailsItemViewModel(addedItem)
                    {
                        IsDeletable = true,
                        DeleteItemCommand = DeleteItemCommand,
                        IsInformationVisible = addedItem.WiringAccessoriesItem.WiringAccessoriesState == WiringAccessoriesState.Optional
                    });
            }
            // Published after the attempt, whether or not an item was added.
            _messenger.Publish(new WiringAccessoriesProductChangeMessage(this));
        }

        /// <summary>
        /// Opens the additional appliances page for this room and rebuilds the list once that page
        /// closes.
        /// </summary>
        private async Task AddAdditionalItemAsync()
        {
            // The room object is stored with the navigation parameter service, and only the
            // returned key is passed to the page.
            var id = _navigationParameterService.AddParameter(Room);

            var param = new AdditionalAppliancesParameter()
            {
                IdRoom = id
            };
            await NavigationService.Navigate<InventoryAdditionalAppliancesViewModel, AdditionalAppliancesParameter, EmptyResult>(param);
            // The list is rebuilt only after navigation completes, so it reflects the changes made
            // on that page.
            LoadItems();
        }

        /// <summary>
        /// The base handling runs first, then the row is dispatched by its runtime type. Row types
        /// without a case do nothing beyond the base handling.
        /// </summary>
        protected override async Task OnItemSelectedAsync(MvxNotifyPropertyChanged item)
        {
            await base.OnItemSelectedAsync(item);

            switch (item)
            {
                case WiringAccessoriesHeatingPowerItemViewModel heatingPowerItemViewModel:
                    await GoToHeatingPowerAsync(heatingPowerItemViewModel);
                    break;
                case AddSpecializedCircuitItemViewModel addItemViewModel:
                    await AddNewSpecializedCircuit(addItemViewModel);
                    break;
                case AddLightingAreaItemViewModel addItemViewModel:
                    await AddNewLightingAreaAsync(addItemViewModel);
                    break;
                case AddHeatingItemViewModel addHeatingItemViewModel:
                    await AddNewUnderfloorHeatingAsync(addHeatingItemViewModel);
                    break;
                case LightingAreaDetailsItemViewModel lightingAreaDetailsItemViewModel:
                    await GoToLightingApplianceDetailsAsync(lightingAreaDetailsItemViewModel);
                    break;
                case SpecializedCircuitsDetailsItemViewModel specializedCircuitsDetailsItemViewModel:
                    await GoToSpecializedCircuitDetailsAsync(specializedCircuitsDetailsItemViewModel);
                    break;
                // The row itself is not passed on; the page works from the whole room.
                case AddAdditionalItemViewModel additionalItemViewModel:
                    await AddAdditionalItemAsync();
                    break;
            }
        }

    }
}
