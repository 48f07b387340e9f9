/*
 * Backs a shopping-list screen that shows one category of project products, picked by the product
 * type passed to Prepare along with earlier edited items and a distribution board node. When the
 * view appears, it reads the feature flag and market rule. One loader then builds item view models
 * from export products or from the project's manually added materials, and sends catalogue
 * products whose market status is obsolete to a separate obsolete-item factory. Each factory looks
 * up the catalogue product to fill image, quantity, selection and price, and reuses the quantity
 * and selection of a matching earlier item. Selection and quantity commands update items,
 * recompute the totals and select-all state, and mark the list modified; closing returns the whole
 * list with that flag.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;

using Acr.UserDialogs;

using DataLayer.Valvovan.Catalog;
using DataLayer.Valvovan.Repository;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;

using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;

using Message.Portable.Resources;

using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Parameters;
using RenroFen.Results;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects
{
	/// <summary>
	/// Receives a ShoppingListProductsParameter in Prepare and hands a ShoppingListProductsResult
	/// back to the caller when closed through OnCloseCommandAsync.
	/// </summary>
	public class ShoppingListProductsViewModel : BaseNavigationViewModel<ShoppingListProductsParameter, ShoppingListProductsResult>
	{
		#region Private Fields

		/// <summary>
		/// Assigned to ImageUrl in place of a fetched image whenever the feature flag is on but the
		/// catalogue lookup returns no product.
		/// </summary>
		private const string ConstantNotFoundImage = "not found";
		
		private readonly ICurrentProjectService _currentProjectService;
		private readonly IProjectStateService _projectStateService;
		private readonly IProjectExportService _projectExportService;
		private readonly IPlateRangeProductRepository _plateRangeProductRepository;
		private readonly IMarketRuleRepository _marketRuleRepository;
		private readonly IDataPackageService _dataPackageService;
		private readonly IValvovanProductService _valvovanProductService;
		private readonly IValvovanProductRepository _valvovanProductRepository;
		private readonly IMarketFeatureService _marketFeatureService;

		private string _selectionText;
		private string _totalProductsQuantityMessage;
		private string _title;
		private string _selectedProductsMessage;
		private bool _isPriceVisible;
		private bool _hasValvovanFeature;
		private bool _hasFlowProducts;
		/// <summary>
		/// Set to true by quantity changes that find a catalogue product, by the select-all command
		/// and by item toggles, and nothing here resets it; it is returned in the close result.
		/// </summary>
		private bool _isShoppingListModified;
		/// <summary>
		/// Three-state select-all indicator computed by GetSelectionType: true when every
		/// non-obsolete item is selected, false when none is, and null for a mix.
		/// </summary>
		private bool? _isSelectionChecked;
		private bool _isSelectable;
		private ICommand _selectionCommand;
		private ICommand _itemSelectedCommand;
		private ICommand _quantityChangedCommand;
		private ObservableCollection<ShoppingListItemViewModel> _products;
		/// <summary>
		/// Earlier edited items that the factories match by Reference to restore quantity and
		/// selection; it starts empty and Prepare replaces it with the parameter's list.
		/// </summary>
		private List<ShoppingListItemViewModel> _productsSelected = new List<ShoppingListItemViewModel>();
		/// <summary>
		/// Picks the title and loader in ViewAppearing and is echoed back in the close result.
		/// </summary>
		private ShoppingListProductType _shoppingListProductsType;
		/// <summary>
		/// Passed to the export service for every category except Inventory and ManuallyAdded.
		/// </summary>
		private ProjectDistributionBoardNode _distributionBoardNode;

		#endregion

		#region Constructor

		public ShoppingListProductsViewModel(
			IMvxLogProvider logProvider,
			IMvxNavigationService navigationService,
			IUserDialogs userDialogs,
			IAnalyticsService analyticsService,
			ICurrentProjectService currentProjectService,
			IProjectStateService projectStateService,
			IProjectExportService projectExportService,
			IPlateRangeProductRepository plateRangeProductRepository,
			IMarketRuleRepository marketRuleRepository,
			IDataPackageService dataPackageService,
			IValvovanProductService valvovanProductService,
			IValvovanProductRepository valvovanProductRepository,
			IMarketFeatureService marketFeatureService) : base(logProvider, navigationService, userDialogs, analyticsService)
		{
			_currentProjectService = currentProjectService;
			_projectStateService = projectStateService;
			_projectExportService = projectExportService;
			_plateRangeProductRepository = plateRangeProductRepository;
			_marketRuleRepository = marketRuleRepository;
			_dataPackageService = dataPackageService;
			_valvovanProductRepository = valvovanProductRepository;
			_valvovanProductService = valvovanProductService;
			_marketFeatureService = marketFeatureService;
		}

		#endregion

		#region Public Properties

		public bool HasValvovanFeature
		{
			get => _hasValvovanFeature;
			set => SetProperty(ref _hasValvovanFeature, value);
		}

		/// <summary>
		/// Raised only for the Flow category and never lowered in this class.
		/// </summary>
		public bool HasFlowProducts
		{
			get => _hasFlowProducts;
			set => SetProperty(ref _hasFlowProducts, value);
		}

		/// <summary>
		/// Set by each loader once its list is built: false for Flow and true for every other
		/// category.
		/// </summary>
		public bool IsSelectable
		{
			get => _isSelectable;
			set => SetProperty(ref _isSelectable, value);
		}

		public ObservableCollection<ShoppingListItemViewModel> Products
		{
			get => _products;
			set => SetProperty(ref _products, value);
		}

		public string Title
		{
			get => _title;
			set => SetProperty(ref _title, value);
		}

		public string TotalProductsQuantityMessage
		{
			get => _totalProductsQuantityMessage;
			set => SetProperty(ref _totalProductsQuantityMessage, value);
		}
		
		public string SelectedProductsMessage
		{
			get => _selectedProductsMessage;
			set => SetProperty(ref _selectedProductsMessage, value);
		}

		public bool IsPriceVisible
		{
			get => _isPriceVisible;
			set => SetProperty(ref _isPriceVisible, value);
		}

		public string SelectionText
		{
			get => _selectionText;
			set => SetProperty(ref _selectionText, value);
		}

		public bool? IsSelectionChecked
		{
			get => _isSelectionChecked;
			set => SetProperty(ref _isSelectionChecked, value);
		}

		public ICommand SelectionCommand
		{
			get => _selectionCommand;
			set => SetProperty(ref _selectionCommand, value);
		}

		public ICommand ItemSelectedCommand
		{
			get => _itemSelectedCommand;
			set => SetProperty(ref _itemSelectedCommand, value);
		}

		public ICommand QuantityChangedCommand
		{
			get => _quantityChangedCommand;
			set => SetProperty(ref _quantityChangedCommand, value);
		}

		#endregion

		#region Public Methods

		public override void Prepare(ShoppingListProductsParameter parameter)
		{
			// Prepare runs before the view appears, so these values are in place for
			// ViewAppearing; the list reference is stored as given, so items edited by the caller
			// are the same objects matched here.
			_productsSelected = parameter.ShoppingListProducts;
			_shoppingListProductsType = parameter.ProductType;
			_distributionBoardNode = parameter.DistributionBoardNode;
		}

		/// <summary>
		/// Runs on every appearance, so returning to the screen rebuilds Products from scratch and
		/// drops unsaved in-memory state other than the earlier-edited list.
		/// </summary>
		public override async void ViewAppearing()
		{
			base.ViewAppearing();

			// Read once per appearance; only its HidePrice value is used, and only to gate the
			// price totals.
			var marketRule = _marketRuleRepository.GetMarketRule();

			// The feature flag must be set before any loader runs, because every item factory
			// checks HasValvovanFeature to decide whether to look up prices and images.
			HasValvovanFeature = _dataPackageService.HasValvovanFeature();
			// For example, feature on with HidePrice true gives false, so
			// UpdateTotalProductsMessage leaves out the bracketed total, while each item's own
			// price text is still filled by the factories.
			IsPriceVisible = HasValvovanFeature && !marketRule.HidePrice;

			// Each category sets its title and then runs one loader; four of them first fetch
			// export products for the board, and Flow uses the unselectable loader and also raises
			// HasFlowProducts.
			switch (_shoppingListProductsType)
			{
				case ShoppingListProductType.Inventory:
					Title = AppResources.ProjectShoppingListInventory;
					await GetInventoryProductsAsync();
					break;

				case ShoppingListProductType.DistributionBoard:
					Title = AppResources.ProjectShoppingListDistributionBoard;
					var distributionBoardExportProducts = await _projectExportService.GetDistributionBoardProductsAsync(_distributionBoardNode);
					await GetProductsFromProjectExportServiceAsync(distributionBoardExportProducts);
					break;

				case ShoppingListProductType.ManuallyAdded:
					Title = AppResources.ProjectShoppingListManuallyAdded;
					await GetManuallyAddedProductsAsync();
					break;

				case ShoppingListProductType.ZPlan:
					Title = AppResources.ProjectShoppingListZPlanProducts;
					var zPlanProducts = await _projectExportService.GetMeterBoardZplanProductsAsync(_distributionBoardNode);
					await GetProductsFromProjectExportServiceAsync(zPlanProducts);
					break;

				case ShoppingListProductType.BrarorenReady:
					Title = AppResources.ProjectShoppingListBrarorenReadyProducts;
					var brarorenReadyProducts = await _projectExportService.GetMeterBoardBrarorenReadyProductsAsync(_distributionBoardNode);
					await GetProductsFromProjectExportServiceAsync(brarorenReadyProducts);
					break;

				case ShoppingListProductType.Flow:
					Title = AppResources.ProjectShoppingListFlowProducts;
					var flowProducts = await _projectExportService.GetMeterBoardFlowProductsAsync(_distributionBoardNode);
					await GetUnselectableProductsFromProjectExportServiceAsync(flowProducts);
					HasFlowProducts = true;
					break;
			}
		}

		#endregion

		#region Protected Methods

		protected override void SetupCommands()
		{
			// All three commands share the same CanExecute guard from the base class.
			SelectionCommand = new MvxCommand(OnSelectionCommand, CanExecute);
			ItemSelectedCommand = new MvxCommand<ShoppingListItemViewModel>(OnItemSelectedCommand, CanExecute);
			QuantityChangedCommand = new MvxCommand<ShoppingListItemViewModel>(OnQuantityChangedCommandAsync, CanExecute);

			base.SetupCommands();
		}

		protected override async Task OnCloseCommandAsync()
		{
			// Copies the current items, obsolete ones included, into a plain list for the result;
			// the entries are the same instances the view edited.
			var shoppingListProducts = new List<ShoppingListItemViewModel>();
			foreach (var product in Products)
			{
				shoppingListProducts.Add(product);
			}

			await NavigationService.Close(this,
				new ShoppingListProductsResult
				{
					ProductType = _shoppingListProductsType,
					ShoppingListProducts = shoppingListProducts,
					IsShoppingListProductModified = _isShoppingListModified
				}
			);
		}

		#endregion

		#region Private Methods

		/// <summary>
		/// Recomputes one item's price after its quantity changed. The catalogue product is looked
		/// up by Reference; if none exists, nothing is priced and the list is not marked modified,
		/// but the totals are still refreshed.
		/// </summary>
		private async void OnQuantityChangedCommandAsync(ShoppingListItemViewModel shoppingListItem)
		{
			var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(shoppingListItem.Reference);
			
			if(valvovanProduct != null)
			{
				_isShoppingListModified = true;

				// Obsolescence matters only in the non-deep branch below; the deep branch prices
				// obsolete products too.
				var isObsolete = await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus);

				// Deep pricing applies only when both the market feature and the service allow it;
				// otherwise the plain rule below prices only non-obsolete products with a positive
				// price.
				if (_marketFeatureService.HasDeepValvovan && await _valvovanProductService.IsPriceVisibleDeepAsync())
				{
					var hidePriceStatus = new List<string>();
					hidePriceStatus = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();
					// A status listed in the hide-price rules zeroes the total and shows the
					// price-on-demand text instead; an empty rule list never hides a price.
					if (hidePriceStatus.Any() && hidePriceStatus.Contains(valvovanProduct.MarketStatus))
					{
						shoppingListItem.TotalPrice = 0;
						shoppingListItem.TotalPriceValue = _valvovanProductService.GetPriceOnDemandMessage(valvovanProduct.MarketStatus);
						Products.FirstOrDefault(p => p.Reference == shoppingListItem.Reference).TotalPriceValue = shoppingListItem.TotalPriceValue;
					}
					else if (valvovanProduct.Price > 0)
					{
						// Example: unit price 2.50 and quantity 4 give TotalPrice 10.00, formatted
						// for the market into TotalPriceValue and then copied to the first
						// Products entry with the same Reference. A zero price leaves the previous
						// total in place.
						shoppingListItem.TotalPrice = valvovanProduct.Price * shoppingListItem.Quantity;
						shoppingListItem.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(shoppingListItem.TotalPrice);
						var currentProductViewModel = Products.FirstOrDefault(p => p.Reference == shoppingListItem.Reference);
						currentProductViewModel.Quantity = shoppingListItem.Quantity;
						currentProductViewModel.TotalPrice = shoppingListItem.TotalPrice;
						currentProductViewModel.TotalPriceValue = shoppingListItem.TotalPriceValue;
					}
				}
				else if (!isObsolete && valvovanProduct.Price > 0)
				{
					shoppingListItem.TotalPrice = valvovanProduct.Price * shoppingListItem.Quantity;
					shoppingListItem.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(shoppingListItem.TotalPrice);
					var currentProductViewModel = Products.FirstOrDefault(p => p.Reference == shoppingListItem.Reference);
					currentProductViewModel.Quantity = shoppingListItem.Quantity;
					currentProductViewModel.TotalPrice = shoppingListItem.TotalPrice;
					currentProductViewModel.TotalPriceValue = shoppingListItem.TotalPriceValue;
				}
			}

			// Runs on every path, so the quantity total follows the new value even when no price
			// was computed.
			UpdateTotalProductsMessage();
		}

		private void OnSelectionCommand()
		{
			// Null, the mixed state, is handled like all-selected, so tapping the control then
			// clears every item.
			if (IsSelectionChecked == true || IsSelectionChecked == null)
			{
				foreach (var product in Products)
				{
					product.IsSelected = false;
				}
			}
			else
			{
				foreach (var product in Products)
				{
					// Select-all never selects obsolete items; for example, three items with one
					// obsolete end with two selected.
					product.IsSelected = product.IsObsolete ? false : true;
				}
			}

			// The list is marked modified even when nothing changed, such as clearing a selection
			// that was already empty.
			_isShoppingListModified = true;
			UpdateTotalProductsMessage();
			GetSelectionType();
		}

		/// <summary>
		/// Lists the project's wiring accessories: plate base and equipment products come first and
		/// the rest after, each group sorted by Reference, with obsolete catalogue products built
		/// by the obsolete factory.
		/// </summary>
		private async Task GetInventoryProductsAsync()
		{
			// Cleared first so a category with no products shows an empty list; in that case the
			// totals and select-all state keep their earlier values.
			Products = new ObservableCollection<ShoppingListItemViewModel>();

			var exportWiringAccessories = await _projectExportService.GetWiringAccessoriesProductsAsync(_projectStateService.Project);

			var plates = await _plateRangeProductRepository.GetAllAsync();

			// A deferred LINQ query, so each Contains call in the sort below runs it again over
			// the plates.
			var platesProductReferences = plates.Where(plate =>
				plate.PlateProductRelationType == PlateProductRelationType.BaseProduct ||
				plate.PlateProductRelationType == PlateProductRelationType.EquipmentProduct)
			.Select(plate => plate.Product.Reference);

			// Descending order on a bool puts true first; for example, B (a plate product) and A
			// (not) sort as B, A, while two non-plate references C and A sort as A, C.
			var reorderWiringAccessories = exportWiringAccessories
					.OrderByDescending(exportProduct => platesProductReferences.Contains(exportProduct.Reference))
					.ThenBy(exportProduct => exportProduct.Reference);

			var wiringAccessoriesProducts = new List<ShoppingListItemViewModel>();

			foreach (var exportProduct in reorderWiringAccessories)
			{
				var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(exportProduct.Reference);

				// A product missing from the catalogue goes to the regular factory, which gives it
				// the not-found image when the feature is on.
				if (valvovanProduct != null && await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus))
				{
					var obsoleteProduct = await CreateShoppingListObsoleteItemViewModelAsync(valvovanProduct);
					wiringAccessoriesProducts.Add(obsoleteProduct);
				}
				else
				{
					var projectProductItemViewModel = await CreateShoppingListItemViewModelAsync(exportProduct);
					wiringAccessoriesProducts.Add(projectProductItemViewModel);
				}
			}

			if (wiringAccessoriesProducts.Any())
			{
				Products = new ObservableCollection<ShoppingListItemViewModel>(wiringAccessoriesProducts);
				UpdateTotalProductsMessage();
				GetSelectionType();
			}

			// Set even when the list came out empty.
			IsSelectable = true;
		}

		/// <summary>
		/// Flow products are sorted by Reference, never checked for obsolescence and built
		/// unselected, so the selected count and totals stay at zero.
		/// </summary>
		private async Task GetUnselectableProductsFromProjectExportServiceAsync(IEnumerable<ExportProduct> exportProducts)
		{
			Products = new ObservableCollection<ShoppingListItemViewModel>();

			var reorderExportProducts = exportProducts.OrderBy(exportProduct => exportProduct.Reference);

			var products = new List<ShoppingListItemViewModel>();
			foreach (var exportProduct in reorderExportProducts)
			{
				var projectProductItemViewModel = await CreateUnselectableShoppingListItemViewModelAsync(exportProduct);
				products.Add(projectProductItemViewModel);
			}

			if (products.Any())
			{
				Products = new ObservableCollection<ShoppingListItemViewModel>(products);
				UpdateTotalProductsMessage();
				GetSelectionType();
			}

			// Turns selection off for the whole list.
			IsSelectable = false;
		}

		private async Task GetProductsFromProjectExportServiceAsync(IEnumerable<ExportProduct> exportProducts)
		{
			Products = new ObservableCollection<ShoppingListItemViewModel>();

			// Export-service categories are sorted only by Reference, with no plate-first grouping
			// as in Inventory.
			var reorderExportProducts = exportProducts.OrderBy(exportProduct => exportProduct.Reference);

			var products = new List<ShoppingListItemViewModel>();
			foreach (var exportProduct in reorderExportProducts)
			{
				var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(exportProduct.Reference);

				if (valvovanProduct != null && await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus))
				{
					var shoppingListObsoleteItemViewModel = await CreateShoppingListObsoleteItemViewModelAsync(valvovanProduct);
					products.Add(shoppingListObsoleteItemViewModel);
				}
				else
				{
					var projectProductItemViewModel = await CreateShoppingListItemViewModelAsync(exportProduct);
					products.Add(projectProductItemViewModel);
				}
			}

			if (products.Any())
			{
				Products = new ObservableCollection<ShoppingListItemViewModel>(products);
				UpdateTotalProductsMessage();
				GetSelectionType();
			}

			IsSelectable = true;
		}

		/// <summary>
		/// Builds items from the project's other materials, identified by Id rather than Reference,
		/// and keeps their stored order.
		/// </summary>
		private async Task GetManuallyAddedProductsAsync()
		{
			Products = new ObservableCollection<ShoppingListItemViewModel>();

			var otherProducts = new List<ShoppingListItemViewModel>();

			// Wraps each material as an ExportProduct carrying only Id and Quantity, so the
			// factories share one input type.
			var exportProducts = new List<ExportProduct>();
			foreach (var materialModel in _currentProjectService.CurrentProjectModel.OtherMaterials)
			{
				exportProducts.Add(new ExportProduct
				{
					Id = materialModel.IdProduct,
					Quantity = materialModel.Quantity,
				});
			}

			foreach (var exportProduct in exportProducts)
			{
				// Looked up by Id here, and again inside the manual factory for non-obsolete
				// products.
				var valvovanProduct = await _valvovanProductRepository.FindByIdAsync(exportProduct.Id);

				if (valvovanProduct != null && await _valvovanProductService.IsObsoleteAsync(valvovanProduct.MarketStatus))
				{
					var obsoleteProduct = await CreateShoppingListObsoleteItemViewModelAsync(valvovanProduct);
					otherProducts.Add(obsoleteProduct);
				}
				else
				{
					var projectProductItemViewModel = await CreateManuallyAddedProductItemViewModelAsync(exportProduct);
					otherProducts.Add(projectProductItemViewModel);
				}
			}

			if (otherProducts.Any())
			{
				Products = new ObservableCollection<ShoppingListItemViewModel>(otherProducts);
				UpdateTotalProductsMessage();
				GetSelectionType();
			}

			IsSelectable = true;
		}

		/// <summary>
		/// Sums quantity and total price over selected items only. Example: selected quantities 2
		/// and 3 with totals 10 and 6 give "5" plus the multiple-units text, followed by the
		/// formatted 16 in brackets when prices are visible.
		/// </summary>
		private void UpdateTotalProductsMessage()
		{
			var totalProductsQuantity = 0;
			var totalProductsPrice = 0M;
			if (Products != null)
			{
				totalProductsQuantity = Products
										.OfType<ShoppingListItemViewModel>()
										.Where(p => p.IsSelected)
										.Sum(projectProductItemViewModel => projectProductItemViewModel.Quantity);

				totalProductsPrice = Products
                                        .OfType<ShoppingListItemViewModel>()
			                            .Where(p => p.IsSelected)
		                                .Sum(projectProductItemViewModel => projectProductItemViewModel.TotalPrice);
			}

			// Counts selected items, obsolete ones included, since item toggles can still select
			// those.
			SelectedProductsMessage = Products.Count(p => p.IsSelected).ToString();

			// Only counts above 1 use the plural text; both 0 and 1 use the singular.
			TotalProductsQuantityMessage = totalProductsQuantity > 1 ? $"{totalProductsQuantity} {AppResources.ShoppingListMultipleUnitsText}" : $"{totalProductsQuantity} {AppResources.ShoppingListSingleUnitText}";
			if (IsPriceVisible)
			{
				TotalProductsQuantityMessage = TotalProductsQuantityMessage + " (" + _valvovanProductService.GetThePriceAccordingToMarket(totalProductsPrice) + ") ";
			}
		}

		/// <summary>
		/// Builds a read-only, unselected item. Quantity, image and price are filled only when the
		/// feature is on; the quantity comes from a matching earlier item if there is one,
		/// otherwise from the int-cast export quantity.
		/// </summary>
		private async Task<ShoppingListItemViewModel> CreateUnselectableShoppingListItemViewModelAsync(ExportProduct exportProduct)
		{
			var projectProductItemViewModel = new ShoppingListItemViewModel
			{
				Reference = exportProduct.Reference,
				Description = exportProduct.Label,
				TotalPriceValue = AppResources.ProjectProductListScreenNotDefined,
				IsEditable = false,
			};

			if(HasValvovanFeature)
			{
				var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(exportProduct.Reference);
				var shoppingListItemViewModel = _productsSelected.FirstOrDefault(product => product.Reference == projectProductItemViewModel.Reference);

				projectProductItemViewModel.IsSelected = false;
				projectProductItemViewModel.Quantity = shoppingListItemViewModel?.Quantity ?? (int) exportProduct.Quantity;

				if (valvovanProduct != null)
				{
					projectProductItemViewModel.ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);
					// No hide-price rules apply here; a positive price sets the total and appends
					// the unit price and unit text to the description.
					if (valvovanProduct.Price > 0)
					{
						projectProductItemViewModel.TotalPrice = valvovanProduct.Price * projectProductItemViewModel.Quantity;
						projectProductItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(projectProductItemViewModel.TotalPrice);
						projectProductItemViewModel.Description += Environment.NewLine + AppResources.ShoppingListProductPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
					}
				}
				else
				{
					projectProductItemViewModel.ImageUrl = ConstantNotFoundImage;
				}
			}


			return projectProductItemViewModel;
		}

		/// <summary>
		/// Builds a selectable item. Without the feature it has only Reference, the export label
		/// and the not-defined price text; with it, selection and quantity come from a matching
		/// earlier item, otherwise the item is unselected with the int-cast export quantity.
		/// </summary>
		private async Task<ShoppingListItemViewModel> CreateShoppingListItemViewModelAsync(ExportProduct exportProduct)
		{
			var shoppingListItemViewModel = new ShoppingListItemViewModel
			{
				Reference = exportProduct.Reference,
				Description = exportProduct.Label,
				TotalPriceValue = AppResources.ProjectProductListScreenNotDefined,
			};

			if (HasValvovanFeature)
			{
				var valvovanProduct = await _valvovanProductRepository.FindByReferenceAsync(exportProduct.Reference);
				var productaddedViewModel = _productsSelected.FirstOrDefault(product => product.Reference == shoppingListItemViewModel.Reference);
				// A matching earlier item that was unselected stays unselected here.
				shoppingListItemViewModel.IsSelected = productaddedViewModel != null && productaddedViewModel.IsSelected;
				shoppingListItemViewModel.Quantity = productaddedViewModel != null ? productaddedViewModel.Quantity : (int)exportProduct.Quantity;

				if (valvovanProduct != null)
				{
					shoppingListItemViewModel.ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);

					// Same pricing rules as the quantity-changed handler, except that a
					// hidden-price item keeps its initial TotalPrice and gets no unit-price line.
					if (_marketFeatureService.HasDeepValvovan && await _valvovanProductService.IsPriceVisibleDeepAsync())
					{
						var hidePriceStatus = new List<string>();
						hidePriceStatus = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();
						if (hidePriceStatus.Any() && hidePriceStatus.Contains(valvovanProduct.MarketStatus))
						{
							shoppingListItemViewModel.TotalPriceValue = _valvovanProductService.GetPriceOnDemandMessage(valvovanProduct.MarketStatus);
						}
						else if (valvovanProduct.Price > 0)
						{
							shoppingListItemViewModel.TotalPrice = valvovanProduct.Price * shoppingListItemViewModel.Quantity;
							shoppingListItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(shoppingListItemViewModel.TotalPrice);
							// The description gains a second line: the price label, the formatted
							// unit price, a slash and the product's unit text.
							shoppingListItemViewModel.Description += Environment.NewLine + AppResources.ShoppingListProductPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
						}
					}
					else if (valvovanProduct.Price > 0)
					{
						shoppingListItemViewModel.TotalPrice = valvovanProduct.Price * shoppingListItemViewModel.Quantity;
						shoppingListItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(shoppingListItemViewModel.TotalPrice);
						shoppingListItemViewModel.Description += Environment.NewLine + AppResources.ShoppingListProductPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
					}
				}
				else
				{
					shoppingListItemViewModel.ImageUrl = ConstantNotFoundImage;
				}
			}


			return shoppingListItemViewModel;
		}

		/// <summary>
		/// Builds an item for a manually added material. Reference and Description come only from
		/// the catalogue, so they stay unset when the feature is off or the Id has no catalogue
		/// match.
		/// </summary>
		private async Task<ShoppingListItemViewModel> CreateManuallyAddedProductItemViewModelAsync(ExportProduct exportProduct)
		{
			var projectOtherProductItemViewModel = new ShoppingListItemViewModel
			{
				Id = exportProduct.Id,
				Quantity = (int) exportProduct.Quantity,
				TotalPriceValue = AppResources.ProjectProductListScreenNotDefined,
			};

			if(HasValvovanFeature)
			{
				var valvovanProduct = await _valvovanProductRepository.FindByIdAsync(exportProduct.Id);
				if (valvovanProduct != null)
				{
					projectOtherProductItemViewModel.Reference = valvovanProduct.Reference;
					projectOtherProductItemViewModel.Description = valvovanProduct.Description;
					projectOtherProductItemViewModel.IsObsolete = false;

					projectOtherProductItemViewModel.ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);

					var productSelectedViewModel = _productsSelected.FirstOrDefault(product => product.Reference == projectOtherProductItemViewModel.Reference);
					projectOtherProductItemViewModel.IsSelected = productSelectedViewModel != null && productSelectedViewModel.IsSelected;
					// Matched by the catalogue Reference, so an earlier edit overrides the stored
					// material quantity set above.
					projectOtherProductItemViewModel.Quantity = productSelectedViewModel != null ? productSelectedViewModel.Quantity : (int)exportProduct.Quantity;

					if (_marketFeatureService.HasDeepValvovan && await _valvovanProductService.IsPriceVisibleDeepAsync())
					{
						var hidePriceStatus = new List<string>();
						hidePriceStatus = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();
						if (hidePriceStatus.Any() && hidePriceStatus.Contains(valvovanProduct.MarketStatus))
						{
							projectOtherProductItemViewModel.TotalPriceValue = _valvovanProductService.GetPriceOnDemandMessage(valvovanProduct.MarketStatus);
						}
						else if (valvovanProduct.Price > 0)
						{
							projectOtherProductItemViewModel.TotalPrice = valvovanProduct.Price * projectOtherProductItemViewModel.Quantity;
							projectOtherProductItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(projectOtherProductItemViewModel.TotalPrice);
							projectOtherProductItemViewModel.Description += Environment.NewLine + AppResources.ShoppingListProductPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
						}
					}
					else if (valvovanProduct.Price > 0)
					{
						projectOtherProductItemViewModel.TotalPrice = valvovanProduct.Price * projectOtherProductItemViewModel.Quantity;
						projectOtherProductItemViewModel.TotalPriceValue = _valvovanProductService.GetThePriceAccordingToMarket(projectOtherProductItemViewModel.TotalPrice);
						projectOtherProductItemViewModel.Description += Environment.NewLine + AppResources.ShoppingListProductPrice + _valvovanProductService.GetThePriceAccordingToMarket(valvovanProduct.Price) + " / " + valvovanProduct.GetUnitText();
					}
				}
				else
				{
					projectOtherProductItemViewModel.ImageUrl = ConstantNotFoundImage;
				}
			}

			return projectOtherProductItemViewModel;
		}

		/// <summary>
		/// Builds an obsolete item without setting Quantity or TotalPrice. Image, pack-quantity
		/// line and IsObsolete are filled only when the feature is on. Unlike the other factories,
		/// the hide-price check here needs only HasDeepValvovan; when the feature is off,
		/// IsObsolete is not set, so select-all treats the item like any other.
		/// </summary>
		private async Task<ShoppingListObsoleteProductItemViewModel> CreateShoppingListObsoleteItemViewModelAsync(ValvovanProduct valvovanProduct)
		{
			var projectObsoleteProductItemViewModel = new ShoppingListObsoleteProductItemViewModel
			{
				Reference = valvovanProduct.Reference,
				Description = valvovanProduct.Description,
			};

			if(HasValvovanFeature)
			{
				if (valvovanProduct != null)
				{
					if (_marketFeatureService.HasDeepValvovan)
					{
						var hidePriceStatus = new List<string>();
						hidePriceStatus = await _valvovanProductRepository.GetHidePriceStatusRulesAsync();
						if (hidePriceStatus.Any() && hidePriceStatus.Contains(valvovanProduct.MarketStatus))
						{
							projectObsoleteProductItemViewModel.TotalPriceValue = _valvovanProductService.GetPriceOnDemandMessage(valvovanProduct.MarketStatus);
						}
						projectObsoleteProductItemViewModel.ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);
						projectObsoleteProductItemViewModel.Description += Environment.NewLine + AppResources.ShoppingListProductPackQuantity + valvovanProduct.GetConditioningText();
						projectObsoleteProductItemViewModel.IsObsolete = true;
					}
					else
					{
						projectObsoleteProductItemViewModel.ImageUrl = await _valvovanProductService.GetImageAsync(valvovanProduct.Id);
						projectObsoleteProductItemViewModel.Description += Environment.NewLine + AppResources.ShoppingListProductPackQuantity + valvovanProduct.GetConditioningText();
						projectObsoleteProductItemViewModel.IsObsolete = true;
					}
				}
				else
				{
					// This branch runs only when valvovanProduct is null. Because the object
					// initializer above already reads valvovanProduct.Reference, such a call would
					// throw before reaching it.
					projectObsoleteProductItemViewModel.ImageUrl = ConstantNotFoundImage;
				}
			}


			return projectObsoleteProductItemViewModel;
		}

		/// <summary>
		/// Derives the select-all state from non-obsolete items only. Example: three such items
		/// with two selected give null, and none selected gives false. An empty set makes All true,
		/// so an all-obsolete list shows the unselect-all text and true.
		/// </summary>
		private void GetSelectionType()
		{
			if (Products.Where(p => !p.IsObsolete).All(product => product.IsSelected))
			{
				SelectionText = AppResources.ProjectShoppingListUnselectAll;
				IsSelectionChecked = true;

			}
			else if (Products.Where(p => !p.IsObsolete).All(product => !product.IsSelected))
			{
				SelectionText = AppResources.ProjectShoppingListSelectAll;
				IsSelectionChecked = false;
			}
			else
			{
				// The mixed state shows the unselect-all text, in line with OnSelectionCommand
				// clearing everything from null.
				SelectionText = AppResources.ProjectShoppingListUnselectAll;
				IsSelectionChecked = null;
			}
		}

		/// <summary>
		/// Toggles one item; obsolete items can be toggled here even though select-all skips them.
		/// The select-all state is recomputed before the totals.
		/// </summary>
		private void OnItemSelectedCommand(ShoppingListItemViewModel selectableProductViewModel)
		{
			selectableProductViewModel.IsSelected = !selectableProductViewModel.IsSelected;
			_isShoppingListModified = true;
			GetSelectionType();
			UpdateTotalProductsMessage();
		}
		#endregion
	}
}
