using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using RenroFen.Models.Factory;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.DistributionBoard
{
	public class VisionCabinetService : IVisionCabinetService
	{
		#region Properties

		private const decimal XModuleSizeInDistributionBoard = 17.5m;

		private readonly ICurrentProjectService _currentProjectService;
		private readonly IProjectService _projectService;
		private readonly IProjectStateService _projectStateService;
		private readonly IProjectBoardNodeService _projectBoardNodeService;
		private readonly IMarketFeatureService _marketFeatureService;
		private readonly IEnclosureService _enclosureService;

		private readonly ICompositionRepository _compositionRepository;
		private readonly IProductRepository _productRepository;
		private readonly IPowerSourceRepository _powerSourceRepository;
		private readonly IApplianceRepository _applianceRepository;
		private readonly IPositionCompositionRepository _positionCompositionRepository;
		private readonly ICompositionElectricalNodeRepository _compositionElectricalNodeRepository;
		private readonly ILocationRepository _locationRepository;

		private readonly IRailProductGroupFactory _railProductGroupFactory;
		private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _productGroupModelFactory;
		private readonly IDistributionRailFactory _distributionRailFactory;
		private readonly IModelFactory<DistributionRailModel, IDistributionRail> _distributionRailModelFactory;

		#endregion

		public VisionCabinetService(
			ICurrentProjectService currentProjectService,
			IProjectService projectService, IProjectStateService projectStateService, IProjectBoardNodeService projectBoardNodeService,
			IMarketFeatureService marketFeatureService, IEnclosureService enclosureService,
			ICompositionRepository compositionRepository, IProductRepository productRepository,
			IPositionCompositionRepository positionCompositionRepository, IPowerSourceRepository powerSourceRepository,
			IApplianceRepository applianceRepository, ICompositionElectricalNodeRepository compositionElectricalNodeRepository,
			ILocationRepository locationRepository,
			IRailProductGroupFactory railProductGroupFactory,
			IModelFactory<RailProductGroupModel, IRailProductGroup> productGroupModelFactory,
			IDistributionRailFactory distributionRailFactory,
			IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory)
		{
			_currentProjectService = currentProjectService;
			_projectService = projectService;
			_projectStateService = projectStateService;
			_projectBoardNodeService = projectBoardNodeService;
			_enclosureService = enclosureService;
			_marketFeatureService = marketFeatureService;
			_compositionRepository = compositionRepository;
			_productRepository = productRepository;
			_positionCompositionRepository = positionCompositionRepository;
			_powerSourceRepository = powerSourceRepository;
			_applianceRepository = applianceRepository;
			_compositionElectricalNodeRepository = compositionElectricalNodeRepository;
			_locationRepository = locationRepository;
			_railProductGroupFactory = railProductGroupFactory;
			_productGroupModelFactory = productGroupModelFactory;
			_distributionRailFactory = distributionRailFactory;
			_distributionRailModelFactory = distributionRailModelFactory;
		}

		#region Public


		/// <summary>
		/// Convert the project created from vision cabinet to manual mode.
		/// </summary>
		public async Task ConvertToManualModeAsync()
		{
			// The link to the vision product is cleared on both the board node and the project
			// model. Products already on the rails are kept and then repositioned.
			_projectStateService.DistributionBoardNode.IdProductForVisionCabinet = null;
			_projectStateService.DistributionBoardNode.VisionCabinetProductAccessories?.Clear();
			_currentProjectService.CurrentProjectModel.VisionCabinetProduct = null;
			_currentProjectService.CurrentProjectModel.VisionCabinetProductAccessories?.Clear();
			_currentProjectService.UpdateProductsPositionsOnAllRails();

			await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
		}

		/// <summary>
		/// Create the new board structure according to the given vision cabinet product.
		/// </summary>
		public async Task SetVisionCabinetProductAsync(IVisionCabinetProduct visionCabinetProduct)
		{
			// When data is missing, the method returns without saving. An enclosure swap made
			// inside the lookup can still have changed the material list.
			if (!TryGetNeededData(visionCabinetProduct.IdProduct,
				out var emptyVisionEnclosure,
				out var validProducts,
				out var validCompositions,
				out var compositionNodes,
				out var positionCompositions,
				out var leftPositionComposition,
				out var yPositions))
			{
				return;
			}

			var currentProjectModel = _currentProjectService.CurrentProjectModel;

			CreateDistributionRails(emptyVisionEnclosure);

			// Get the left composition of the vision product, it will be the start of the first rail.
			var leftCompositionForProduct = validCompositions.FirstOrDefault(composition => composition.IdComposition == leftPositionComposition.IdComposition);
			var leftProduct = validProducts.FirstOrDefault(element => element.Id == leftCompositionForProduct.IdProduct);
			// NumberModule / 2 is computed before the decimal multiply, so it keeps whatever
			// arithmetic the type of NumberModule gives. The X of a position composition is the
			// product's centre, and half its width is subtracted to get the left edge. Example: X
			// = 35 with 2 modules gives 35 - 1 * 17.5 = 17.5.
			var xStartOfRail = Math.Round(leftPositionComposition.X, 2, MidpointRounding.ToEven) - leftProduct.NumberModule / 2 * XModuleSizeInDistributionBoard;

			// Parse the compositions.
			var groupedPositionCompositions = positionCompositions.GroupBy(positionComposition => positionComposition.Y)
				.OrderByDescending(group => group.Key);
			var railProductGroupModels = new List<RailProductGroupModel>(validProducts.Count());
			foreach (var group in groupedPositionCompositions)
			{
				// Figure out the rail.
				var rail = yPositions.IndexOf(group.Key);
				// Special case, we want to put all products from the top rail in the bottom rail is there is only one rail.
				if (emptyVisionEnclosure.NumberRow == 2 && groupedPositionCompositions.Count() == 1 && group.Key < 0)
				{
					rail = 1;
				}

				// Groups whose index is beyond the rails that were built are skipped without any
				// message, so their products reach neither the board nor the tree.
				if (rail < _projectBoardNodeService.CountRails(_projectStateService.DistributionBoardNode))
				{
					var railModel = currentProjectModel.DistributionBoard.Rails[rail];
					foreach (var positionComposition in group.OrderBy(positionComposition => positionComposition.X))
					{
						// Create and add product to the rail.
						var composition = validCompositions.FirstOrDefault(composition => composition.IdComposition == positionComposition.IdComposition);
						var product = validProducts.FirstOrDefault(element => element.Id == composition.IdProduct);
						// This uses the same centre-to-left-edge rule as the rail start, so that
						// every index is measured from the same origin.
						var leftXPositionOfProduct = Math.Round(positionComposition.X, 2, MidpointRounding.ToEven) - product.NumberModule / 2 * XModuleSizeInDistributionBoard;
						// Converts the product's left edge into a half-module slot index from the
						// rail start, since 17.5 is one module width. Example: a left edge of 52.5
						// with a rail start of 0 gives 52.5 * 2 / 17.5 = 6. Values that fall
						// between slots are rounded to the nearest one, with ties going to even.
						var indexOnRail = (int)Math.Round((leftXPositionOfProduct - xStartOfRail) * 2 / XModuleSizeInDistributionBoard, 0, MidpointRounding.ToEven);
						var railProductGroup = await _railProductGroupFactory.CreateNewAsync(
							product
							).ConfigureAwait(false);
						var railProductGroupModel = _productGroupModelFactory.CreateInstance(
							railProductGroup
							);
						// The slot index must be translated into an index in the rail's product
						// list before it can be inserted. Items are inserted in ascending X order,
						// so each insertion sees the earlier ones already in place.
						var indexInRail = railModel.TranslatePositionToProductIndex(indexOnRail);
						railModel.AddRailProductGroupAt(railProductGroupModel, indexInRail, addProductToMaterialList: true);

						// We need to preset the MarkingSort and MarkingNumeric properties.
						railProductGroupModel.MarkingSort = positionComposition.MarkingSort;

						// Temporary log to know if we have any issues with products having NULL MarkingNumber in PositionComposition table.
						// See Task 7785 - SN: Plan Onsite feature - Sequence is wrong - Possible data issue
						if (!positionComposition.MarkingNumber.HasValue)
						{
							railProductGroupModel.MarkingNumber = 0;
							Logger.AddLog("VisionCabinetService", "It looks like there is an error in PositionComposition: a product does not have the MarkingNumber properly defined, it is set as null.", true);
						}
						else
						{
							railProductGroupModel.MarkingNumber = positionComposition.MarkingNumber.Value;
						}

						// A node is matched on composition id, a MarkingSort compared
						// case-insensitively, and MarkingNumber. Because the raw nullable
						// MarkingNumber is compared here, a position whose number is null only
						// matches a node whose number is also null, even though the model was
						// given 0.
						var node = compositionNodes.FirstOrDefault(node => node.IdComposition == positionComposition.IdComposition && string.Compare(node.MarkingSort, positionComposition.MarkingSort, StringComparison.OrdinalIgnoreCase) == 0 && node.MarkingNumber == positionComposition.MarkingNumber);
						if (node != null)
						{
							if (node.IdAppliance != null)
							{
								// Only IdAppliance is checked first; when no appliance is found,
								// the text is left null.
								railProductGroupModel.Appliance = _applianceRepository.FindById(node.IdAppliance.Value);
								railProductGroupModel.ApplianceText = railProductGroupModel.Appliance?.Label;
							}

							if (node.IdLocation != null)
							{
								var location = _locationRepository.FindById(node.IdLocation.Value);
								// When the location id has no match, the location falls back to an
								// empty string instead of null.
								railProductGroupModel.Location = location?.Label ?? string.Empty;
							}
						}

						railProductGroupModels.Add(railProductGroupModel);
					}
				}
			}

			// Compute the tree.
			_marketFeatureService.CreateDistributionTreeService().ComputeVisionCabinetElectricalTree(visionCabinetProduct, currentProjectModel.RootTreeNodeModel, railProductGroupModels);

			// Set the vision cabinet product.
			currentProjectModel.VisionCabinetProduct = visionCabinetProduct;

			// Save the default power source.
			var powerSource = visionCabinetProduct.PowerNetworkType;
			// The default power source for the product's network type replaces the board's current
			// one.
			var powerSourceModel = await _powerSourceRepository.GetDefaultPowerSourceAsync(powerSource).ConfigureAwait(false);
			currentProjectModel.DistributionBoard.PowerSource = powerSourceModel;

			// Update the UI.
			_currentProjectService.UpdateProductsPositionsOnAllRails();
			_currentProjectService.UpdateRibbonColorsIfNeeded();

			await _projectService.SaveProjectAsync(_projectStateService.Project).ConfigureAwait(false);
		}

		#endregion

		#region Helpers

		/// <summary>
		/// Create the new rails according to the newly created vision cabinet.
		/// </summary>
		/// <param name="emptyVisionEnclosure">The vision box.</param>
		private void CreateDistributionRails(IProduct emptyVisionEnclosure)
		{
			var currentProjectModel = _currentProjectService.CurrentProjectModel;

			// Fill the first rail.
			var firstRail = _currentProjectService.CurrentBoard.Rails.FirstOrDefault();
			// The first rail already exists. It is fitted or padded with empty products up to the
			// module count per rail for the current board node, before any more rails are added.
			firstRail.FitOrFillRailWithEmptyProducts(_enclosureService.GetModulePerRailCount(_projectStateService.DistributionBoardNode));

			// Create the rest of the rails.
			for (var numberOfRails = 1; numberOfRails < emptyVisionEnclosure.NumberRow; numberOfRails++)
			{
				var distributionRail = _distributionRailModelFactory.CreateInstance(
					_distributionRailFactory.CreateNew());

				// Order is set to one more than the current rail count, which numbers the rails
				// consecutively from the existing ones.
				distributionRail.Order = _currentProjectService.CurrentBoard.Rails.Count + 1;

				currentProjectModel.DistributionBoard.AddRail(distributionRail, -1, isEnclosureUpdateNeeded: true);

				_currentProjectService.CurrentRail = distributionRail;
			}

			// Each new rail briefly becomes current inside the loop, and this line restores the
			// first rail as the current one at the end.
			_currentProjectService.CurrentRail = firstRail;
		}

		/// <summary>
		/// Check if the product exist and if it has valid compositions, return out arguments containing valid product info.
		/// </summary>
		/// <param name="visionCabinetProductId">Id of vision cabinet selected in current project.</param>
		/// <param name="emptyVisionEnclosure">Will contains the empty vision enclosure.</param>
		/// <param name="validProducts">Will contains the valid products available in the vision cabinet.</param>
		/// <param name="compositionNodes">Will contains the composition nodes.</param>
		/// <param name="positionCompositions">Will contains the positionCompositions.</param>
		/// <param name="leftPositionComposition">Will contains the left position product of compositions.</param>
		/// <param name="yPositions">The Ys.</param>
		/// <returns></returns>
		private bool TryGetNeededData(int visionCabinetProductId, out IProduct emptyVisionEnclosure, out IEnumerable<IProduct> validProducts,
			out IEnumerable<IComposition> validCompositions, out IList<ICompositionElectricalNode> compositionNodes, out IEnumerable<IPositionComposition> positionCompositions,
			out IPositionComposition leftPositionComposition, out List<decimal> yPositions)
		{
			emptyVisionEnclosure = null;
			validProducts = null;
			validCompositions = null;
			compositionNodes = null;
			positionCompositions = null;
			leftPositionComposition = null;
			yPositions = null;

			// Get all compositions associated with the vision cabinet product.
			var compositionsForVision = _compositionRepository.GetCompositionsForProduct(visionCabinetProductId);
			// If there are no compositions, the method stops before anything is changed, and the
			// caller leaves the project untouched.
			if (compositionsForVision == null || !compositionsForVision.Any())
			{
				return false;
			}

			// Get all products in vision cabinet.
			var allProducts = _productRepository.FindByIds(compositionsForVision.Select(composition => composition.IdProduct));

			// Remove all empty box and replace it by the correct one.
			if (!TryReplacingTheEnclosureWithVisionOne(allProducts, out emptyVisionEnclosure))
			{
				return false;
			}

			// Keep only valid products that are compatible with current vision cabinet. Fix Dev issue - 7029 - Skipping all communication box and control panel. 
			validProducts = allProducts.Where(product => product.IsEnclosure is false && product.IdRepresentation != 0).ToList();
			var validProductIds = validProducts.Select(product => product.Id).ToList();
			validCompositions = compositionsForVision.Where(composition => validProductIds.Contains(composition.IdProduct)).OrderBy(composition => composition.Order).ToList();

			// Copy position compositions.
			positionCompositions = _positionCompositionRepository.GetPositionCompositionsForCompositions(validCompositions.Select(c => c.IdComposition));


			// Find the most left position composition in vision cabinet.
			leftPositionComposition = positionCompositions.OrderBy(positionComposition => positionComposition.X).FirstOrDefault();
			if (leftPositionComposition == null)
			{
				return false;
			}

			// Find all Y positions available in vision cabinet.
			yPositions = positionCompositions.GroupBy(positionComposition => positionComposition.Y)
				.OrderByDescending(group => group.Key)
				.Select(elem => elem.Key)
				.ToList();

			// Copy composition nodes.
			compositionNodes = _compositionElectricalNodeRepository.GetCompositionElectricalNodesForProduct(visionCabinetProductId);

			//EWSNOW-4366: Fix the constant NRE NullReferenceError in VisionCabinetService crash when trying to open SX (NIB) project
			for (int index = 0; index < compositionNodes.Count; index++)
			{
				var node = compositionNodes[index];
				if (node.IdComposition.HasValue)
				{
					var composition = compositionsForVision.First(c => c.IdComposition == node.IdComposition.Value);
					node.Composition = composition;
				}
			}

			return true;
		}

		/// <summary>
		/// Find the right empty enclosure to add according to the product install place.
		/// </summary>
		/// <param name="allProducts">All product available into current opened vision cabinet.</param>
		/// <param name="emptyVisionEnclosure">Out parameter that'll contains the empty enclosure.</param>
		/// <returns></returns>
		private bool TryReplacingTheEnclosureWithVisionOne(IEnumerable<IProduct> allProducts, out IProduct emptyVisionEnclosure)
		{
			// Search the corresponding enclosure for product.
			emptyVisionEnclosure = allProducts.FirstOrDefault(product => product.IsEnclosure && product.IsCommunicationBox is false && product.IsControlPanel is false);
			if (emptyVisionEnclosure == null)
			{
				return false;
			}

			var currentProjectModel = _currentProjectService.CurrentProjectModel;

			// Remove material enclosure if exist.
			var alreadyExistingEnclosure = currentProjectModel?.Materials?.FirstOrDefault(materialModel =>
				materialModel.Product.IsEnclosure && materialModel.Product.IsCommunicationBox is false);
			if (alreadyExistingEnclosure != null)
			{
				_currentProjectService.CurrentProjectModel?.RemoveMaterial(alreadyExistingEnclosure);
			}

			// Add empty vision enclosure to current project.
			_projectService.AddProductToMaterialList(_currentProjectService.CurrentProjectModel, emptyVisionEnclosure, -1);

			return true;
		}

		#endregion
	}
}
