/*
 * Lists extra wiring items a user can add to one room and writes the chosen ones into that room.
 * Prepare must run before Initialize: it loads the room into _room, and Initialize needs it to
 * build the list. Initialize builds a list of section headers, one per enabled group whose input
 * type is Mat. Each header is followed by that group's enabled children that the room does not
 * already have. While the view is visible, quantity-change messages can raise a warning.
 * ValidateCommand turns every non-zero quantity into room entries through
 * IWiringAccessoriesService, saves the project and closes the view.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Storage.Installation.WiringAccessoriesItems;
using Message.Portable.Resources;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.Plugin.Messenger;
using MvvmCross.ViewModels;
using RenroFen.Messages;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.WiringAccessories
{
    public class InventoryAdditionalAppliancesViewModel : BaseNavigationViewModel<AdditionalAppliancesParameter, EmptyResult>
    {
        #region Fields

        private readonly IProjectStateService _projectStateService;
        private readonly IProjectService _projectService;
        private readonly IWiringAccessoriesItemRepository _wiringAccessoriesItemRepository;
        private readonly IWiringAccessoriesItemChildrenRepository _wiringAccessoriesItemChildrenRepository;
        private readonly INavigationParameterService _navigationParameterService;
        private readonly IMvxMessenger _messenger;
        private readonly IWiringAccessoriesService _wiringAccessoriesService;

        private ICommand _validateCommand;

        /// <summary>
        /// Holds GenericSectionItemViewModel headers, each followed by its AdditionalItemViewModel
        /// rows. It starts as an empty list, so Items is never null even when no room was prepared.
        /// </summary>
        private List<MvxNotifyPropertyChanged> _items = new List<MvxNotifyPropertyChanged>();

        /// <summary>
        /// Stays null until Prepare gets a non-null parameter; while it is null, Initialize leaves
        /// Items empty.
        /// </summary>
        private IRoom _room;

        /// <summary>
        /// Keeps the messenger subscription made in ViewAppeared so ViewDisappeared can remove it.
        /// MvvmCross keeps a subscription only while its token is still referenced.
        /// </summary>
        private MvxSubscriptionToken _token;

        #endregion


        #region Properties

        public List<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            protected set => SetProperty(ref _items, value);
        }

        public ICommand ValidateCommand
        {
            get => _validateCommand;
            set => SetProperty(ref _validateCommand, value);
        }

        #endregion


        #region Constructor

        public InventoryAdditionalAppliancesViewModel(IMvxLogProvider logProvider, IMvxNavigationService navigationService, IUserDialogs userDialogs, IAnalyticsService analyticsService, IProjectStateService projectStateService, IProjectService projectService, IWiringAccessoriesItemRepository wiringAccessoriesItemRepository, IWiringAccessoriesItemChildrenRepository wiringAccessoriesItemChildrenRepository, INavigationParameterService navigationParameterService, IMvxMessenger messenger, IWiringAccessoriesService wiringAccessoriesService) : base(logProvider, navigationService, userDialogs, analyticsService)
        {
            _projectStateService = projectStateService;
            _projectService = projectService;
            _wiringAccessoriesItemRepository = wiringAccessoriesItemRepository;
            _wiringAccessoriesItemChildrenRepository = wiringAccessoriesItemChildrenRepository;
            _navigationParameterService = navigationParameterService;
            _messenger = messenger;
            _wiringAccessoriesService = wiringAccessoriesService;
        }

        #endregion


        #region Base Overrides

        public override async Task Initialize()
        {
            await base.Initialize();

            // Clearing first means that running Initialize again rebuilds the list rather than
            // appending a second copy of each section.
            _items.Clear();

            if (_room != null)
            {
                var rootItems = await _wiringAccessoriesItemRepository.GetAllAsync();
                // Root candidates are enabled groups with Mat input, sorted by Order, so sections
                // appear in catalog order.
                var availableItemsMatRoot = rootItems.Where(item => item.WiringAccessoriesState != WiringAccessoriesState.Disabled).Where(item => item.ItemType == WiringAccessoriesItemType.Group && item.InputType == WiringAccessoriesItemInputType.Mat).OrderBy(item => item.Order);

                // These are the ids of item types the room already has, counting only entries
                // whose item is enabled. Children with these ids are hidden below.
                var additionalWiringAccessoriesItemsIds  = _room.WiringAccessoriesItemTypes.Where(item => item.WiringAccessoriesItem.WiringAccessoriesState != WiringAccessoriesState.Disabled).Select(e => e.IdWiringAccessoriesItem);

                foreach (var roomGroup in availableItemsMatRoot)
                {
                    var parent = _wiringAccessoriesItemChildrenRepository.GetParentOf(roomGroup.Id);

                    // A group with no parent is kept. A group whose parent is disabled or has a
                    // non-Mat input type is skipped, even if the group itself qualifies.
                    if (parent != null && (parent.InputType != WiringAccessoriesItemInputType.Mat || parent.WiringAccessoriesState == WiringAccessoriesState.Disabled))
                        continue;

                    var childrenItems = _wiringAccessoriesItemChildrenRepository.GetAllChildrenOf(roomGroup.Id);

                    childrenItems = childrenItems.Where(item => item.WiringAccessoriesState != WiringAccessoriesState.Disabled);

                    // Ids of enabled children that the room lacks. For example, children {4, 5, 6}
                    // in a room that has types {5} give {4, 6}. The query is deferred, so it is
                    // evaluated again by Any and by each Contains call below.
                    var additionalWiringAccessoriesItemsIdsOfThisSectionActive = childrenItems.Select(item => item.Id).Except(additionalWiringAccessoriesItemsIds);

                    // A section is shown only if it offers at least one new child; otherwise no
                    // header is added.
                    if (!additionalWiringAccessoriesItemsIdsOfThisSectionActive.Any())
                        continue;

                    _items.Add(new GenericSectionItemViewModel { Title = roomGroup.Label });
                    // Each row keeps both the child and its group. OnValidateAsync needs the group
                    // to add its entry to the room. The row's upper limit comes from
                    // GetMaximumQuantityByType.
                    var itemsViewModels = childrenItems.Where(item => additionalWiringAccessoriesItemsIdsOfThisSectionActive.Contains(item.Id)).Select(child => new AdditionalItemViewModel(_messenger) { WiringAccessoriesItem = child, ParentWiringAccessoriesItem = roomGroup, Label = child.Label, MaximumQuantity = GetMaximumQuantityByType(child.InputType) });
                    Items.AddRange(itemsViewModels);
                }
            }
        }

        public override void Prepare(AdditionalAppliancesParameter parameter)
        {
            if (parameter == null)
                return;

            // Resolves the room registered under parameter.IdRoom. A null parameter returns early
            // and leaves _room null.
            _room = _navigationParameterService.GetAndRemoveParameter<IRoom>(parameter.IdRoom);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();

            // Subscribes only while the view is shown; ViewDisappeared removes the subscription
            // with the same token.
            _token = _messenger.Subscribe<GenericQuantityItemQuantityChangedMessage>(OnGenericQuantityItemQuantityChangedMessageAsync);
        }

        public override void ViewDisappeared()
        {
            base.ViewDisappeared();
            _messenger.Unsubscribe<GenericQuantityItemQuantityChangedMessage>(_token);
        }

        protected override void SetupCommands()
        {
            ValidateCommand = new MvxAsyncCommand(OnValidateAsync);

            base.SetupCommands();
        }

        #endregion


        #region Events Handlers

        private async void OnGenericQuantityItemQuantityChangedMessageAsync(GenericQuantityItemQuantityChangedMessage message)
        {
            // Warns only when three things hold. The sender must be an AdditionalItemViewModel.
            // The quantity must go up, for example 2 to 3, but not 3 to 2. And the service must
            // report that the item is not available in the room's range.
            if (message?.Sender is AdditionalItemViewModel sender && message.PreviousQuantity < message.CurrentQuantity && !_wiringAccessoriesService.CheckIfMechanismIsAvailableInRangeOfRoom(_room, sender.WiringAccessoriesItem))
                await UserDialogs.AlertAsync(AppResources.InventoryScreenProductAddedToDefaultRangeMessage, AppResources.GlobalWarning);
        }

        /// <summary>
        /// Four input types take their limit from the service; every other type, for example
        /// Socket, gets 25.
        /// </summary>
        private int GetMaximumQuantityByType(WiringAccessoriesItemInputType inputType)
        {
            switch (inputType)
            {
                case WiringAccessoriesItemInputType.SpecializedCircuit:
                    return _wiringAccessoriesService.MaximumSpecializedCircuits;
                case WiringAccessoriesItemInputType.HeatingUnderfloor:
                    return _wiringAccessoriesService.MaximumUnderfloorHeating;
                case WiringAccessoriesItemInputType.HeatingConvector:
                    return _wiringAccessoriesService.MaximumConvectorHeating;
                case WiringAccessoriesItemInputType.LightArea:
                    return _wiringAccessoriesService.MaximumLightingAreas;
                default:
                    return 25;
            }
        }

        private async Task OnValidateAsync()
        {
            // Rows with a quantity of zero are left out, so only items the user actually picked
            // change the room.
            var availableRooms = Items.OfType<AdditionalItemViewModel>()
                                             .Where(item => item.Quantity > 0);

            foreach (var additionalItem in availableRooms)
            {
                // The parent group's entry is added only if the room lacks it. For two picked
                // children of group G, the first adds G and the second finds it already there.
                if (!_room.WiringAccessoriesItemTypes.Any(item => item.IdWiringAccessoriesItem == additionalItem.ParentWiringAccessoriesItem.Id))
                {

                    _room.WiringAccessoriesItemTypes.Add(new WiringAccessoriesItemGroup
                    {
                        IdWiringAccessoriesItem = additionalItem.ParentWiringAccessoriesItem.Id,
                        WiringAccessoriesItem = additionalItem.ParentWiringAccessoriesItem
                    });
                }

                // Each handled input type adds one type entry for the child and then one room item
                // per unit of Quantity. Input types without a case add nothing beyond the group
                // entry.
                switch (additionalItem.WiringAccessoriesItem.InputType)
                {
                    case WiringAccessoriesItemInputType.Socket:
                        {
                            // There is no existence check on this type entry; Initialize already
                            // left out children whose id is among the room's types.
                            _room.WiringAccessoriesItemTypes.Add(new SocketWiringAccessoriesItem
                            {
                                IdWiringAccessoriesItem = additionalItem.WiringAccessoriesItem.Id,
                                WiringAccessoriesItem = additionalItem.WiringAccessoriesItem,
                                IdWiringAccessoriesItemParent = additionalItem.ParentWiringAccessoriesItem.Id
                            });

                            // For a quantity of 3, this creates three sockets and passes the
                            // numbers 1, 2 and 3 to the generator.
                            for (int index = 0; index < additionalItem.Quantity; index++)
                            {
                                var socketItem = new SocketWiringAccessoriesItem
                                {
                                    IdWiringAccessoriesItem = additionalItem.WiringAccessoriesItem.Id,
                                    WiringAccessoriesItem = additionalItem.WiringAccessoriesItem
                                };

                                // If the first generation attempt fails, it is retried with the
                                // last argument set to true. The socket joins
                                // WiringAccessoriesItems only if one of the two attempts reports
                                // success.
                                var isGenerated = _wiringAccessoriesService.GeneratePlateFunctionItemForWiringAccessories(_room, socketItem, index + 1, false, false);
                                if (!isGenerated)
                                {
                                    isGenerated = _wiringAccessoriesService.GeneratePlateFunctionItemForWiringAccessories(_room, socketItem, index + 1, false, true);
                                }

                                if (isGenerated)
                                {
                                    _room.WiringAccessoriesItems.Add(socketItem);
                                }
                            }
                            break;
                        }
                    case WiringAccessoriesItemInputType.LightArea:
                        {
                            _room.WiringAccessoriesItemTypes.Add(new LightingAreaWiringAccessoriesItem
                            {
                                IdWiringAccessoriesItem = additionalItem.WiringAccessoriesItem.Id,
                                WiringAccessoriesItem = additionalItem.WiringAccessoriesItem,
                                IdWiringAccessoriesItemParent = additionalItem.ParentWiringAccessoriesItem.Id
                            });

                            for (int index = 0; index < additionalItem.Quantity; index++)
                            {
                                // A null return means the lighting item was not added in the
                                // room's range. The retry uses the default range, and its own
                                // result is not checked.
                                if (_wiringAccessoriesService.AddNewLightingItemToRoom(_room, additionalItem.WiringAccessoriesItem) == null)
                                {
                                    _wiringAccessoriesService.AddNewLightingItemToRoom(_room, additionalItem.WiringAccessoriesItem, isDefaultWiringAccesoriesRangeUsed: true);
                                }
                            }
                            break;
                        }
                    // Convector and underfloor heating share one path, and both create a
                    // HeatingWiringAccessoriesItem built with a null argument.
                    case WiringAccessoriesItemInputType.HeatingConvector:
                    case WiringAccessoriesItemInputType.HeatingUnderfloor:
                        {
                            _room.WiringAccessoriesItemTypes.Add(new HeatingWiringAccessoriesItem(null)
                            {
                                IdWiringAccessoriesItem = additionalItem.WiringAccessoriesItem.Id,
                                WiringAccessoriesItem = additionalItem.WiringAccessoriesItem,
                                IdWiringAccessoriesItemParent = additionalItem.ParentWiringAccessoriesItem.Id
                            });

                            for (int index = 0; index < additionalItem.Quantity; index++)
                            {
                                // Same fallback as lighting: a null return is retried with
                                // isDefaultWiringAccesoriesRangeUsed set to true, and the retry's
                                // result is ignored.
                                if (_wiringAccessoriesService.AddNewHeatingItemToRoom(_room, additionalItem.WiringAccessoriesItem) == null)
                                {
                                    _wiringAccessoriesService.AddNewHeatingItemToRoom(_room, additionalItem.WiringAccessoriesItem, isDefaultWiringAccesoriesRangeUsed: true);
                                }
                            }
                            break;
                        }
                    case WiringAccessoriesItemInputType.SpecializedCircuit:
                        {
                            // Unlike the other entries, this one also copies the catalog label
                            // into ApplianceLabel.
                            _room.WiringAccessoriesItemTypes.Add(new SpecializedCircuitWiringAccessoriesItem
                            {
                                IdWiringAccessoriesItem = additionalItem.WiringAccessoriesItem.Id,
                                WiringAccessoriesItem = additionalItem.WiringAccessoriesItem,
                                IdWiringAccessoriesItemParent = additionalItem.ParentWiringAccessoriesItem.Id,
                                ApplianceLabel = additionalItem.WiringAccessoriesItem.Label
                            });

                            for (int index = 0; index < additionalItem.Quantity; index++)
                            {
                                // Same fallback as lighting: a null return is retried with the
                                // default range, and the retry's result is ignored.
                                if (_wiringAccessoriesService.AddNewSpecializedItemToRoom(_room, additionalItem.WiringAccessoriesItem) == null)
                                {
                                    _wiringAccessoriesService.AddNewSpecializedItemToRoom(_room, additionalItem.WiringAccessoriesItem, isDefaultWiringAccesoriesRangeUsed: true);
                                }
                            }
                            break;
                        }
                }
            }

            // Saves the whole current project held by the project state service once every row has
            // been applied, before the view closes.
            await _projectService.SaveProjectAsync(_projectStateService.Project);

            // Closes this view model and passes null as its EmptyResult.
            await NavigationService.Close<EmptyResult>(this, null);
        }

        #endregion
    }
}
