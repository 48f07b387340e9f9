/*
 * Plans Polish-market rails. Caliber sums are scaled by a use factor that depends on how many
 * circuits share a rail, and RCCBs are chosen by caliber and power network type.
 * ComputeProductsAsync runs the whole pipeline in a fixed order: it seeds a power-supply rail,
 * computes RCCB then RCBO products, writes them into the project's rails, prunes empty rails, adds
 * reserve space and saves. Rails are capped at 12 modules, and CreateNewRail respects the
 * enclosure's maximum rail count.
 */
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.ViewModels.Items;
using System.Collections.Generic;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
    public class ApplianceComputingPolishStandardService : ApplianceComputingVdeStandardService
    {
		/// <summary>
		/// Module capacity per rail, used in place of NumberModuleMaxOnRail by
		/// CheckIfNewRailIsNeededAsync.
		/// </summary>
		private const int ConstantNumberModuleMaxOnRail = 12;
		/// <summary>
		/// Exposed through MinimumReserveSpace.
		/// </summary>
		private const int ConstantMinimumReserveSpace = 15;
		/// <summary>
		/// Returned directly by GetCircuitUseFactor for counts of zero or less, and passed as the
		/// default value to CaliberSumCalculationPerPhase.
		/// </summary>
		private const decimal ConstantDefaultCircuitUseFactor = 0.5m;

		/// <summary>
		/// Use factors by circuit count: 1 to 3 circuits give 0.8, 4 to 5 give 0.7, and 6 to 9 give
		/// 0.6.
		/// </summary>
		private readonly Dictionary<int, decimal> _useFactorsByNumberCircuits = new Dictionary<int, decimal>
		{
			{1, 0.8m},
			{2, 0.8m},
			{3, 0.8m},
			{4, 0.7m},
			{5, 0.7m},
			{6, 0.6m},
			{7, 0.6m},
			{8, 0.6m},
			{9, 0.6m},
		};

		public ApplianceComputingPolishStandardService(
			ICurrentProjectService currentProjectService,
			IProjectService projectService,
			IOptionService optionService,
			IMarketFeatureService marketFeatureService,
			IDistributionRailFactory distributionRailFactory,
			IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
			IAutomaticMarkingService automaticMarkingService,
			IRailProductGroupFactory railProductGroupFactory,
			IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory,
			IApplianceRepository applianceRepository,
			IProductRepository productRepository,
			IEnclosureService enclosureService,
			IUserDialogs userDialogs,
			IProjectStateService projectStateService,
			IProjectBoardNodeService projectBoardNodeService)
			: base(
				currentProjectService, 
				projectService, 
				optionService, 
				marketFeatureService, 
				distributionRailFactory, 
				distributionRailModelFactory, 
				automaticMarkingService, 
				railProductGroupFactory,
				railProductGroupModelFactory,
				applianceRepository,
				productRepository,
				enclosureService,
				userDialogs,
				projectStateService,
				projectBoardNodeService,
				true)
        {
        }

		protected override int MinimumReserveSpace => ConstantMinimumReserveSpace;

		/// <summary>
		/// Runs the full layout for the given appliances. The steps depend on each other in order:
		/// rails must exist in the project before empty ones are pruned, and positions and markings
		/// are refreshed before the project is saved. Every run that completes returns true.
		/// </summary>
		public override async Task<bool> ComputeProductsAsync(IEnumerable<ApplianceComputingItemViewModel> appliances)
		{
			// Set first because the appliance filters used by the RCCB and RCBO steps read
			// Appliances.
			Appliances = appliances;

			CleanProductsGroupedList();

			// Seeds Order 0 as a power-supply rail with zero caliber. AddRccbOnRailAsync skips it
			// and CheckIfNewRailIsNeededAsync always asks for a new rail when pointed at it, so no
			// product shares this rail.
			ProductsGroupedList.Add(new ApplianceComputingRailDescription {Order = 0, RailType = ApplianceComputingRailType.PowerSupply, RealCaliberNeeded = decimal.Zero}, new List<RailProductGroupModel>());

			await ComputeRccbProductsAsync().ConfigureAwait(false);
			await ComputeRcboProductsAsync().ConfigureAwait(false);

			await AddProductsToProjectAsync().ConfigureAwait(false);
			// Pruning comes after AddProductsToProjectAsync, because rails created there for
			// skipped or empty groups can stay empty.
			RemoveEmptyRails();
			CreateReserveRailIfNeeded();
			ShowFirstRail();
			ProjectService.GenerateHouseholdTrunkingCoordinates(ProjectStateService.DistributionBoardNode);

            CurrentProjectService.UpdateProductsPositionsOnAllRails();

            AutomaticMarkingService.RenumberMarkings(ProjectStateService.DistributionBoardNode);

            await ProjectService.SaveProjectAsync(ProjectStateService.Project).ConfigureAwait(false);

            return true;
        }

		/// <summary>
		/// Adds one RCCB only when no rail received one. It asks for a standard RCCB for the
		/// board's network type with a caliber sum of zero.
		/// </summary>
		protected override async Task AddMinimumDefaultRccbIfNeededAsync()
		{
			if (RccbCount > 0)
			{
				return;
			}

			int railIndex = 0;
			PowerNetworkType powerNetworkType = CurrentProjectService.CurrentBoard.PowerSource.PowerNetworkType;
			IProduct rccbProduct = await ProductRepository.GetFirstRccbByCaliberSumForPolishMarket(false, decimal.Zero, powerNetworkType).ConfigureAwait(false);
			if (rccbProduct != null)
            {
				// Index 0 is the power-supply rail, so this normally returns true and a new
				// RccbTypeAOrHi rail is added. When the enclosure is full it returns false and the
				// RCCB goes to the rail with Order 0.
				if (await CheckIfNewRailIsNeededAsync(railIndex, rccbProduct, true).ConfigureAwait(false))
				{
					railIndex++;
					await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAOrHi).ConfigureAwait(false);
				}

                RailProductGroupModel rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(null, rccbProduct).ConfigureAwait(false);
				rccbRailProductGroupModel.Appliance = await ApplianceRepository.GetFirstRccbAppliance().ConfigureAwait(false);
				if (rccbRailProductGroupModel.Appliance != null)
				{
					rccbRailProductGroupModel.ApplianceText = rccbRailProductGroupModel.Appliance.Label;
				}

                // The RCCB is appended to whichever rail has Order equal to railIndex.
                var railDescription = ProductsGroupedList.Keys.FirstOrDefault(acrd => acrd.Order == railIndex);
				ProductsGroupedList[railDescription].Add(rccbRailProductGroupModel);
			}
		}

		/// <summary>
		/// Works like the German check, with two differences: power-supply rails always force a new
		/// rail, and there is no limit on product count.
		/// </summary>
		protected override async Task<bool> CheckIfNewRailIsNeededAsync(int railIndex, IProduct product, bool isRccbRequired)
		{
			if (!ProductsGroupedList.Any())
			{
				return true; // no rail created, so new one is needed
			}

			if (!IsRoomLeftInEnclosure)
			{
				return false;
			}

			// A railIndex that matches no rail's Order also means a new rail is needed.
			ApplianceComputingRailDescription railDescription = ProductsGroupedList.Keys.FirstOrDefault(acrd => acrd.Order == railIndex);
			if (railDescription == null)
			{
				return true; // no rail created, so new one is needed
			}

			if (railDescription.RailType == ApplianceComputingRailType.PowerSupply)
			{
				return true;
			}

			if (GetNumberModuleMountedOnRail(railIndex, isRccbRequired) + product.NumberModule > ConstantNumberModuleMaxOnRail)
			{
				return true;
			}

			// Only RCCB rails are split by caliber; other rails are limited by modules alone.
			return isRccbRequired && await IsCaliberTooHighAsync(railIndex, product).ConfigureAwait(false);
		}

		/// <summary>
		/// Counts of zero or less, for example an empty rail, fall back to 0.5 without building a
		/// calculator.
		/// </summary>
		protected override decimal GetCircuitUseFactor(int numberCircuits)
		{
			return numberCircuits > 0 ? new CaliberSumCalculationPerPhase(_useFactorsByNumberCircuits, ConstantDefaultCircuitUseFactor).GetCircuitUseFactor(numberCircuits) : ConstantDefaultCircuitUseFactor;
		}

		/// <summary>
		/// Charging stations and lifts share one RCCB lookup here, called with false as its last
		/// argument. Other rails get a Polish RCCB sized by caliber sum and network type.
		/// Quick-connect is tried first and then dropped, the result goes to index 0, and RccbCount
		/// is incremented only when a product is found.
		/// </summary>
		protected override async Task AddRccbOnRailAsync(KeyValuePair<ApplianceComputingRailDescription, List<RailProductGroupModel>> keyValuePair)
		{
            List<RailProductGroupModel> railProductGroups = keyValuePair.Value;
            decimal caliberSum = keyValuePair.Key.RealCaliberNeeded;
			if (keyValuePair.Key.RailType == ApplianceComputingRailType.PowerSupply)
			{
				return;
			}

			IProduct newProduct = null;
			if (IsElectricalVehicleStationOrLiftAppliances(railProductGroups))
			{
				newProduct = await ProductRepository.GetRccbForElectricalVehicleStationOfLift(IsQuickConnectRequired, caliberSum, false).ConfigureAwait(false);

				if (newProduct == null && IsQuickConnectRequired)
				{
					newProduct = await ProductRepository.GetRccbForElectricalVehicleStationOfLift(false, caliberSum, false).ConfigureAwait(false);
				}
			}
			else
			{
				PowerNetworkType powerNetworkType = CurrentProjectService.CurrentBoard.PowerSource.PowerNetworkType;
				newProduct = await ProductRepository.GetFirstRccbByCaliberSumForPolishMarket(IsQuickConnectRequired, caliberSum, powerNetworkType).ConfigureAwait(false);

				if (newProduct == null && IsQuickConnectRequired)
				{
					newProduct = await ProductRepository.GetFirstRccbByCaliberSumForPolishMarket(false, caliberSum, powerNetworkType).ConfigureAwait(false);
				}
			}

			if (newProduct != null)
			{
				RailProductGroupModel rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(null, newProduct).ConfigureAwait(false);
				rccbRailProductGroupModel.Appliance = await ApplianceRepository.GetFirstRccbAppliance().ConfigureAwait(false);
				if (rccbRailProductGroupModel.Appliance != null)
				{
					rccbRailProductGroupModel.ApplianceText = rccbRailProductGroupModel.Appliance.Label;
				}

                railProductGroups.Insert(0, rccbRailProductGroupModel);
				RccbCount++;
			}
		}

		/// <summary>
		/// Copies each planned rail into the project. The plan is walked in dictionary order next
		/// to the project's rails by index: an existing rail is reused unless it is a power-supply
		/// rail, and otherwise a new one is created. When no rail can be created, that planned
		/// rail's groups are skipped but the index still advances.
		/// </summary>
		protected override async Task AddProductsToProjectAsync()
		{
			int index = 0;
			foreach (KeyValuePair<ApplianceComputingRailDescription, List<RailProductGroupModel>> keyValuePair in ProductsGroupedList)
			{
				List<RailProductGroupModel> railProductGroups = keyValuePair.Value;

				bool railReady = true;
				if (index < CurrentProjectService.CurrentRails.Count)
                {
                    var rail = CurrentProjectService.CurrentRails[index];
                    // Existing power-supply rails are never filled; a new rail is created instead.
                    if (rail.IsPowerSupplyRail)
                    {
                        railReady = CreateNewRail();
                    }
                    else
                    {
                        CurrentProjectService.CurrentRail = rail;
                    }
                }
                else
                {
					railReady = CreateNewRail();
				}

				if (!railReady)
				{
					index++;
					continue;
				}

                decimal railPosition = decimal.Zero;

				ProjectModel project = CurrentProjectService.CurrentProjectModel;
				DistributionRailModel currentRail = CurrentProjectService.CurrentRail;

				foreach (RailProductGroupModel railProductGroupModel in railProductGroups)
				{
					// The marking is updated before the group is added to the project.
					UpdateMarking(railProductGroupModel.Product, railProductGroupModel.RailProductGroup);

                    railProductGroupModel.RailPosition = railPosition;
                    IRailProduct railProduct = railProductGroupModel.RailProducts.FirstOrDefault().RailProduct;
                    // Each group starts where the previous one ends, at 17.5 per module. Example:
                    // groups of 2, 1 and 4 modules sit at 0, 35 and 52.5.
                    railPosition += railProduct.Product.NumberModule * 17.5m;

                    ProjectService.AddRailProductGroupToProject(project, railProductGroupModel, currentRail, false, NodeType.HouseholdBoard);
				}

				index++;
			}
		}

		/// <summary>
		/// Creates a rail only while the board is below the enclosure's maximum rail count, and
		/// makes it the current rail so that the caller fills it. Returns false when the board is
		/// at the maximum.
		/// </summary>
		protected override bool CreateNewRail()
		{
			if (CurrentProjectService.CurrentRails.Count < EnclosureService.GetMaximumRailCount(ProjectStateService.DistributionBoardNode))
			{
				DistributionRailModel newDistributionRailModel = DistributionRailModelFactory.CreateInstance(DistributionRailFactory.CreateNew());
				// With right-to-left marking the new rail is inserted first with Order 0;
				// otherwise it is appended with Order set to the rail count plus one.
				if (OptionsService.MarkingDirectionType == MarkingDirectionType.RightToLeft)
				{
					newDistributionRailModel.Order = 0;
                    CurrentProjectService.CurrentBoard.AddRail(newDistributionRailModel, 0, true);
                    CurrentProjectService.CurrentRail = newDistributionRailModel;
                }
				else
				{
					newDistributionRailModel.Order = CurrentProjectService.CurrentBoard.Rails.Count + 1;
                    CurrentProjectService.CurrentBoard.AddRail(newDistributionRailModel, -1, true);
                    CurrentProjectService.CurrentRail = newDistributionRailModel;
                }

				return true;
			}

			return false;
		}

		/// <summary>
		/// Scales the raw caliber sum by the use factor for the number of groups on the rail.
		/// Example: if 4 groups yield 0.7, a three-phase sum of 40 becomes 28.
		/// </summary>
		protected override decimal GetCaliberSum(List<RailProductGroupModel> railProductGroupModels)
		{
			if (CurrentProjectService.CurrentBoard.PowerSource.PowerNetworkType == PowerNetworkType.SinglePhase)
			{
				return GetCaliberSumSinglePhase(railProductGroupModels) * GetCircuitUseFactor(railProductGroupModels.Count);
			}

			return GetCaliberSumThreePhase(railProductGroupModels) * GetCircuitUseFactor(railProductGroupModels.Count);
		}

		private void RemoveEmptyRails()
		{
			// ToList takes a snapshot, so rails can be removed while the loop runs; ReorderRails
			// then closes the gaps.
			IEnumerable<DistributionRailModel> emptyRails = CurrentProjectService.CurrentBoard.Rails.Where(r => r.IsEmptyRail).ToList();
			foreach (DistributionRailModel emptyRail in emptyRails)
			{
				CurrentProjectService.CurrentBoard.RemoveDistributionRail(emptyRail, true);
			}
			CurrentProjectService.CurrentBoard.ReorderRails();
        }
    }
}
