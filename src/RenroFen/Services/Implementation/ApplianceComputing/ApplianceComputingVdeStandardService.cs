/*
 * Lays out protection devices and circuit products onto rail groups and then writes them into the
 * project. The appliance list is stored first. The RCCB pass fills groups with products that share
 * a residual-current device, gives each charging-station or lift unit a group of its own, sorts
 * the groups, prefixes each with an RCCB and pads the RCCB count to two. The RCBO pass then
 * appends groups for the remaining appliances. Every step reads and mutates the inherited
 * ProductsGroupedList. On meter boards the result is checked against rail capacity and reserve
 * before anything is added or saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.ViewModels.Items;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
	/// <summary>
	/// Rail layout service whose passes share ProductsGroupedList. Group lookups are either by
	/// position in the dictionary or by the key's Order, and the two must agree while products are
	/// placed.
	/// </summary>
	public class ApplianceComputingVdeStandardService : BaseApplianceComputingService, IApplianceComputingService
	{
		/// <summary>
		/// Minimum rail count for a plain board; also reused as the module width from which a
		/// product counts as multi-pole and is placed first.
		/// </summary>
		private const int ConstantMinimumNumberOfRail = 3;
		private const int ConstantNumberModuleMaxOnRail = 12;
		/// <summary>
		/// Modules reserved on each RCCB-protected rail for the RCCB that AddRccbOnRailAsync later
		/// inserts.
		/// </summary>
		private const int ConstantDefaultRccbNumberModule = 4;
		/// <summary>
		/// Percentage of free modules required on a meter board before the user is asked to
		/// confirm.
		/// </summary>
		private const int ConstantMinimumReserveSpace = 20;
		/// <summary>
		/// Rail width used only to estimate the rail count shown in the no-room message.
		/// </summary>
		private const int ConstantNumberModuleOnMeterBoardRail = 12;
		/// <summary>
		/// Set at the start of ComputeProductsAsync; every appliance query below reads it, so it
		/// must be set before the compute passes run.
		/// </summary>
		protected IEnumerable<ApplianceComputingItemViewModel> Appliances { get; set; }
		/// <summary>
		/// Reset by ComputeRccbProductsAsync and raised once per RCCB inserted by
		/// AddRccbOnRailAsync; the default RCCB top-up reads it.
		/// </summary>
		protected int RccbCount { get; set; }

		private readonly IUserDialogs _userDialogs;

		public ApplianceComputingVdeStandardService(ICurrentProjectService currentProjectService, IProjectService projectService, IOptionService optionService, IMarketFeatureService marketFeatureService, IDistributionRailFactory distributionRailFactory, IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory, IAutomaticMarkingService automaticMarkingService, IRailProductGroupFactory railProductGroupFactory, IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory, IApplianceRepository applianceRepository, IProductRepository productRepository, IEnclosureService enclosureService, IUserDialogs userDialogs, IProjectStateService projectStateService, IProjectBoardNodeService projectBoardNodeService, bool isThreePhaseRequiredForRccb) : base(currentProjectService, projectService, optionService, marketFeatureService, distributionRailFactory, distributionRailModelFactory, automaticMarkingService, railProductGroupFactory, railProductGroupModelFactory, applianceRepository, productRepository, enclosureService, projectStateService, projectBoardNodeService, isThreePhaseRequiredForRccb)
		{
			_userDialogs = userDialogs;
		}

		protected override int MinimumReserveSpace => ConstantMinimumReserveSpace;

		protected virtual int MinimumNumberOfRail => ConstantMinimumNumberOfRail;

		/// <summary>
		/// Rail capacity used by CheckIfNewRailIsNeededAsync: a fixed 12 on plain boards, otherwise
		/// the width of the current meter-board rail, or 0 when none is selected.
		/// </summary>
		protected int NumberModuleMaxOnRail
		{
			get
			{
				if (!CurrentProjectService.IsMeterBoardConfigurationCreated)
				{
					return ConstantNumberModuleMaxOnRail;
				}

				return (int)(CurrentProjectService.CurrentRail?.WidthInModule ?? default);
			}
		}

		/// <summary>
		/// Returns false without adding or saving anything when the meter board lacks room or the
		/// user declines the low-reserve warning. It returns true after products are added, rails
		/// positioned, markings renumbered and the project saved.
		/// </summary>
		public override async Task<bool> ComputeProductsAsync(IEnumerable<ApplianceComputingItemViewModel> appliances)
		{
			Appliances = appliances;
			// Groups from a previous run must be cleared, because the passes below append to the
			// list and index into it.
			CleanProductsGroupedList();
			if (CurrentProjectService.IsMeterBoardConfigurationCreated)
			{
				// NumberModuleMaxOnRail reads CurrentRail, so it is set before any placement.
				CurrentProjectService.CurrentRail = CurrentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.SelectedFieldModel.Rails.FirstOrDefault();
			}
			// RCCB groups are built first; the RCBO pass skips appliances already placed in a
			// group and appends its groups after them.
			await ComputeRccbProductsAsync().ConfigureAwait(false);
			await ComputeRcboProductsAsync().ConfigureAwait(false);

			if (OptionsService.MarkingDirectionType == MarkingDirectionType.VDEStandard)
			{
				// Rebuilds the dictionary in reverse enumeration order, so the last group built
				// comes first when products are added.
				ProductsGroupedList = ProductsGroupedList.Reverse().ToDictionary(pg => pg.Key, pg => pg.Value);
			}

			if (CurrentProjectService.IsMeterBoardConfigurationCreated)
			{
				List<DistributionRailModel> rails =
					CurrentProjectService.CurrentProjectModel.MeterBoardConfigurationModel.DistributionFields
						.SelectMany(field => field.Rails).ToList();

				// Counts modules from both the newly computed groups and the products already on
				// every rail of every field. Example: 30 computed plus 10 existing on four
				// 12-module rails gives 40 of 48.
				decimal numberOfOccupiedModules = ProductsGroupedList.Values.Sum(list => list.Sum(item => item.NumberModule)) + rails.Sum(rail => rail.ProductsWidthInModules);
				decimal totalNumberOfModules = rails.Sum(rail => rail.WidthInModule);
				// Continuing the example, 100 * (48 - 40) / 48 is about 16.7 percent, which is
				// below the 20 percent minimum.
				decimal reservePercentage = 100 * (totalNumberOfModules - numberOfOccupiedModules) / totalNumberOfModules;

				// Each new group needs a whole rail, and rails that already hold products are
				// unavailable. Example: 3 groups plus 2 occupied rails need 5, which is more than
				// 4 rails, so the enclosure has no room.
				decimal numberOfRolls = ProductsGroupedList.Count + rails.Count(rail => !rail.IsEmptyRail);
				if (numberOfRolls > rails.Count)
				{
					IsRoomLeftInEnclosure = false;
				}

				bool isInventoryEnclosureBoard = ProjectStateService.Project.UsageFigure.BoardProjectCreationType ==
				                                 BoardProjectCreationType.Inventory;

				if (!IsRoomLeftInEnclosure)
				{
					// Occupied modules grown by the reserve. For example, 40 * 1.2 = 48; the rails
					// suggested are the larger of the roll count and ceil(48 / 12) = 4.
					decimal numberOfOccupiedModulesWithReserve = numberOfOccupiedModules * ((100 + MinimumReserveSpace) / 100m);
					await _userDialogs.AlertAsync(isInventoryEnclosureBoard
						? string.Format(
							AppResources.ApplianceComputingMessageNoRoomMeterboardInventory,
							Math.Round(totalNumberOfModules),
							rails.Count,
							Math.Round(numberOfOccupiedModulesWithReserve),
							Math.Max(numberOfRolls, Math.Ceiling(numberOfOccupiedModulesWithReserve / ConstantNumberModuleOnMeterBoardRail)))
						: AppResources.ApplianceComputingMessageNoRoomMeterboard,
						okText: AppResources.GlobalOK);
					return false;
				}

				// Low reserve is only a warning. Continuing proceeds, while the cancel button,
				// whose label depends on inventory boards, aborts the run.
				if (reservePercentage < MinimumReserveSpace)
				{
					if (!await _userDialogs.ConfirmAsync(
						string.Format(AppResources.ApplianceComputingMessageNoReserveMeterboard,
							MinimumReserveSpace, Math.Floor(reservePercentage)),
						null,
						AppResources.GlobalContinue,
						isInventoryEnclosureBoard ? AppResources.GlobalCancel : AppResources.ApplianceComputingCancelNoReserveMeterboard))
					{
						return false;
					}
				}
			}

			await AddProductsToProjectAsync().ConfigureAwait(false);

			// Runs after products are added so the rail count it checks includes the new rails.
			CreateEmptyRailIfNeeded();
			ShowFirstRail();

			// Trunking coordinates and product positions are regenerated before markings are
			// renumbered and the project is saved.
			ProjectService.GenerateHouseholdTrunkingCoordinates(ProjectStateService.DistributionBoardNode);
			CurrentProjectService.UpdateProductsPositionsOnAllRails();

			AutomaticMarkingService.RenumberMarkings(ProjectStateService.DistributionBoardNode);
			await ProjectService.SaveProjectAsync(ProjectStateService.Project).ConfigureAwait(false);

			return true;
		}

		/// <summary>
		/// Order matters. Calibers are summed only after all products are placed, groups are sorted
		/// before RCCBs are chosen from those sums, and the top-up reads RccbCount left by the RCCB
		/// insertion.
		/// </summary>
		protected virtual async Task ComputeRccbProductsAsync()
		{
			RccbCount = 0;
			await ComputeProductProtectedByRccbAsync().ConfigureAwait(false);
			await ComputeElectricalVehicleStationOrLiftAsync().ConfigureAwait(false);

			ReorderRailsByRccbCaliber();
			await AddRccbOnRailsAsync().ConfigureAwait(false);

			await AddMinimumDefaultRccbIfNeededAsync().ConfigureAwait(false);
		}

		/// <summary>
		/// Starts a fresh RCBO group after any existing ones and fills it unit by unit.
		/// isRccbRequired is false, so a new group opens only when the module capacity would be
		/// exceeded.
		/// </summary>
		protected async Task ComputeRcboProductsAsync()
		{
			List<ApplianceComputingItemViewModel> applianceItemsToCompute = GetAppliancesWithRcbo();

			if (!applianceItemsToCompute.Any())
			{
				return;
			}


			await AddNewProductGroupedAsync(ApplianceComputingRailType.Rcbo).ConfigureAwait(false);
			// Index of the group just added, assuming it is last in enumeration order.
			int railIndex = ProductsGroupedList.Count - 1;

			foreach (ApplianceComputingItemViewModel appliance in applianceItemsToCompute)
			{
				IProduct product = GetProductFromAppliance(appliance);
				if (product == null)
				{
					continue;
				}

				for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
				{
					// Only one group is added per check, so the index moves by exactly one.
					if (await CheckIfNewRailIsNeededAsync(railIndex, product, false).ConfigureAwait(false))
					{
						railIndex++;
						await AddNewProductGroupedAsync(ApplianceComputingRailType.Rcbo).ConfigureAwait(false);
					}

					await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Each unit of a charging station or lift gets a new group of its own. Example: quantity 2
		/// adds two groups with one product each.
		/// </summary>
		protected async Task ComputeElectricalVehicleStationOrLiftAsync()
		{
			List<ApplianceComputingItemViewModel> applianceItemsToCompute = GetElectricalVehicleStationOrLiftAppliances();

			int railIndex = ProductsGroupedList.Count(kvp => true) - 1;

			foreach (ApplianceComputingItemViewModel appliance in applianceItemsToCompute)
			{
				IProduct product = GetProductFromAppliance(appliance);
				if (product == null)
				{
					continue;
				}

				for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
				{
					await AddNewProductGroupedAsync(ApplianceComputingRailType.ElectricalVehicleStationOrLift).ConfigureAwait(false);
					railIndex++;

					await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
				}
			}
		}

		/// <summary>
		/// Stores each group's caliber sum in its key, looked up by Order, and then sorts by rail
		/// type and then ascending caliber so AddRccbOnRailAsync can size each RCCB from
		/// RealCaliberNeeded.
		/// </summary>
		protected void ReorderRailsByRccbCaliber()
		{
			for (int railIndex = 0; railIndex < ProductsGroupedList.Count; railIndex++)
			{
				UpdateCaliberNeeded(railIndex);
			}

			ProductsGroupedList = ProductsGroupedList
				.OrderBy(pg => pg.Key.RailType)
				.ThenBy(pg => pg.Key.RealCaliberNeeded)
				.ToDictionary(pg => pg.Key, pg => pg.Value);
		}

		protected async Task AddRccbOnRailsAsync()
		{
			foreach (KeyValuePair<ApplianceComputingRailDescription, List<RailProductGroupModel>> keyValuePair in ProductsGroupedList)
			{
				await AddRccbOnRailAsync(keyValuePair).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Ensures at least two RCCBs unless the preferred device type is DC. With RccbCount 0 the
		/// loop adds two new groups, and with 1 it adds one, each holding a default RCCB looked up
		/// with a zero caliber sum.
		/// </summary>
		protected virtual async Task AddMinimumDefaultRccbIfNeededAsync()
		{
			if (RccbCount >= 2 || OptionsService.PreferredResidualCurrentDeviceType == ProductElectricalBehaviorType.DC)
			{
				return;
			}

			int railIndex = 0;
			for (int rccbNeeded = 2; rccbNeeded > RccbCount; rccbNeeded--)
			{
				await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAOrHi).ConfigureAwait(false);
				railIndex = ProductsGroupedList.Count - 1;
				IProduct product = await ProductRepository.GetFirstRccbByCaliberSumForGermanMarket(IsQuickConnectRequired, decimal.Zero).ConfigureAwait(false);
				// When no quick-connect RCCB exists, it falls back to one without quick connect;
				// if both lookups fail, the new group stays empty.
				if (product == null && IsQuickConnectRequired)
				{
					product = await ProductRepository.GetFirstRccbByCaliberSumForGermanMarket(false, decimal.Zero).ConfigureAwait(false);
				}

				if (product != null)
				{
					RailProductGroupModel rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(null, product).ConfigureAwait(false);
					rccbRailProductGroupModel.Appliance = await ApplianceRepository.GetFirstRccbAppliance().ConfigureAwait(false);
					if (rccbRailProductGroupModel.Appliance != null)
					{
						rccbRailProductGroupModel.ApplianceText = rccbRailProductGroupModel.Appliance.Label;
					}

					// The group is found by Order, matching the position index computed just
					// above.
					ApplianceComputingRailDescription firstOrDefaultRail = ProductsGroupedList.Keys.FirstOrDefault(acrd => acrd.Order == railIndex);
					ProductsGroupedList[firstOrDefaultRail].Add(rccbRailProductGroupModel);
				}

				railIndex++;
			}
		}

		/// <summary>
		/// Opens a new group when none exists or the product would overflow the capacity. Example:
		/// 6 mounted plus 4 reserved for the RCCB plus 3 gives 13, which is over 12. The caliber
		/// limit applies only to RCCB rails while the enclosure still has room; otherwise products
		/// are packed by width alone.
		/// </summary>
		protected virtual async Task<bool> CheckIfNewRailIsNeededAsync(int railIndex, IProduct product, bool isRccbRequired)
		{
			bool status = !ProductsGroupedList.Any() || GetNumberModuleMountedOnRail(railIndex, isRccbRequired) + product.NumberModule > NumberModuleMaxOnRail;

			if (!status)
			{
				status = IsRoomLeftInEnclosure && isRccbRequired && await IsCaliberTooHighAsync(railIndex, product).ConfigureAwait(false);
			}

			return status;
		}

		protected bool IsElectricalVehicleStationOrLiftAppliances(List<RailProductGroupModel> railProductGroups)
		{
			return railProductGroups.Any(rpg => IsElectricalVehicleStationOrLiftAppliance(rpg.Appliance));
		}

		/// <summary>
		/// Power-supply groups get no RCCB. Charging-station or lift groups use a dedicated query,
		/// and others the first RCCB matching the caliber sum, each with the same quick-connect
		/// fallback. The RCCB is inserted at the front so it heads its group.
		/// </summary>
		protected virtual async Task AddRccbOnRailAsync(KeyValuePair<ApplianceComputingRailDescription, List<RailProductGroupModel>> keyValuePair)
		{
			List<RailProductGroupModel> railProductGroups = keyValuePair.Value;
			decimal caliberSum = keyValuePair.Key.RealCaliberNeeded;

			if (keyValuePair.Key.RailType == ApplianceComputingRailType.PowerSupply)
			{
				return;
			}

			IProduct product;
			if (IsElectricalVehicleStationOrLiftAppliances(railProductGroups))
			{
				product = await ProductRepository.GetRccbForElectricalVehicleStationOfLift(IsQuickConnectRequired, caliberSum, true).ConfigureAwait(false);
				if (product == null && IsQuickConnectRequired)
				{
					product = await ProductRepository.GetRccbForElectricalVehicleStationOfLift(false, caliberSum, true).ConfigureAwait(false);
				}
			}
			else
			{
				product = await ProductRepository.GetFirstRccbByCaliberSumForGermanMarket(IsQuickConnectRequired, caliberSum).ConfigureAwait(false);
				if (product == null && IsQuickConnectRequired)
				{
					product = await ProductRepository.GetFirstRccbByCaliberSumForGermanMarket(false, caliberSum).ConfigureAwait(false);
				}
			}

			if (product != null)
			{
				RailProductGroupModel rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(null, product).ConfigureAwait(false);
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
		/// Looks the group up by position, not Order. Returns 0 for a missing group, without the
		/// RCCB reserve.
		/// </summary>
		protected virtual decimal GetNumberModuleMountedOnRail(int railIndex, bool isRccbRequired)
		{
			decimal numberModuleMounted = default;
			List<RailProductGroupModel> railProductGroups = ProductsGroupedList.ElementAtOrDefault(railIndex).Value;
			if (railProductGroups != null)
			{
				numberModuleMounted = railProductGroups.Sum(rpgm => rpgm.NumberModule);

				if (isRccbRequired)
				{
					numberModuleMounted += ConstantDefaultRccbNumberModule;
				}
			}

			return numberModuleMounted;
		}

		/// <summary>
		/// True for Undefined, NoRcbo and unrecognised protection types, since it negates the
		/// switch below.
		/// </summary>
		protected virtual bool IsApplianceWithRcbo(IAppliance appliance)
		{
			return !IsResidualCurrentProtectionDeviceRequired(appliance);
		}

		protected bool IsResidualCurrentProtectionDeviceRequired(IAppliance appliance)
		{
			// RcboTypeA and Other send the appliance to the RCCB-protected pass; Undefined and
			// NoRcbo send it to the RCBO pass.
			switch (appliance.ResidualCurrentProtectionType)
			{
				case ResidualCurrentProtectionType.RcboTypeA:
				case ResidualCurrentProtectionType.Other:
					return true;
				case ResidualCurrentProtectionType.Undefined:
				case ResidualCurrentProtectionType.NoRcbo:
					return false;
			}

			Logger.AddLog(nameof(ApplianceComputingVdeStandardService), "Saying NO to unknown ResidualCurrentProtectionType.", true);
			return false;
		}

		/// <summary>
		/// Products are paired with appliances in ascending caliber order. Units of three or more
		/// modules are placed first, then narrower ones fill remaining space starting again from
		/// the first rail.
		/// </summary>
		protected async Task ComputeProductProtectedByRccbAsync()
		{
			List<ApplianceComputingItemViewModel> applianceItemsToCompute = GetAppliancesProtectedByRccb();
			Dictionary<ApplianceComputingItemViewModel, IProduct> productsByAppliances = new Dictionary<ApplianceComputingItemViewModel, IProduct>();

			// Evaluates to -1 when there are no groups, so the first advance lands on index 0.
			int railIndex = GetInitialRailIndex();

			foreach (ApplianceComputingItemViewModel appliance in applianceItemsToCompute.OrderBy(acivm => GetCaliberFromAppliance(acivm)))
			{
				IProduct product = GetProductFromAppliance(appliance);
				if (product != null)
				{
					productsByAppliances.Add(appliance, product);
				}
			}

			Dictionary<ApplianceComputingItemViewModel, IProduct> productsByAppliancesThreePoles = productsByAppliances.Where(kvp => kvp.Value.NumberModule >= ConstantMinimumNumberOfRail).ToDictionary(pg => pg.Key, pg => pg.Value);

			// Exactly two wide units are split across two consecutive groups. A single appliance
			// with quantity 2 places one unit on each, while two appliances with quantity 1 place
			// each on its own group. Each call places one unit.
			if (productsByAppliancesThreePoles.Sum(kvp => kvp.Key.Quantity) == 2)
			{
				railIndex++;
				await AddProductOnNewRailAsync(productsByAppliancesThreePoles, railIndex, 0).ConfigureAwait(false);

				railIndex++;
				if (productsByAppliancesThreePoles.ElementAt(0).Key.Quantity == 1)
				{
					await AddProductOnNewRailAsync(productsByAppliancesThreePoles, railIndex, 1).ConfigureAwait(false);
				}
				else
				{
					await AddProductOnNewRailAsync(productsByAppliancesThreePoles, railIndex, 0).ConfigureAwait(false);
				}
			}
			else
			{
				// Otherwise wide units are packed largest caliber first, each appliance continuing
				// from the rail where the previous one stopped.
				foreach (KeyValuePair<ApplianceComputingItemViewModel, IProduct> keyValuePair in productsByAppliances.Where(kvp => kvp.Value.NumberModule >= ConstantMinimumNumberOfRail).OrderByDescending(kvp => kvp.Value.Caliber))
				{
					railIndex = await AddProductOnRccbRailAsync(railIndex, keyValuePair).ConfigureAwait(false);
				}
			}

			//reset counter, and start to add from first rail remaining space (two poles so bottom)
			railIndex = GetInitialRailIndex();
			foreach (KeyValuePair<ApplianceComputingItemViewModel, IProduct> keyValuePair in productsByAppliances.Where(kvp => kvp.Value.NumberModule < ConstantMinimumNumberOfRail).OrderByDescending(kvp => kvp.Value.Caliber))
			{
				railIndex = await AddProductOnRccbRailAsync(railIndex, keyValuePair).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Temporarily adds the candidate to the rail found by Order, sums calibers, and removes it
		/// again, leaving the group unchanged. Returns true when the sum exceeds Caliber63A.
		/// </summary>
		protected virtual async Task<bool> IsCaliberTooHighAsync(int railIndex, IProduct product)
		{
			RailProductGroupModel rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(null, product).ConfigureAwait(false);
			rccbRailProductGroupModel.Appliance = await ApplianceRepository.GetFirstRccbAppliance().ConfigureAwait(false);
			ApplianceComputingRailDescription currentApplianceComputingRailDescription =
				ProductsGroupedList.Keys.FirstOrDefault(applianceComputingRailDescription => applianceComputingRailDescription.Order == railIndex);
			ProductsGroupedList[currentApplianceComputingRailDescription].Add(rccbRailProductGroupModel);
			decimal caliberSum = GetCaliberSum(ProductsGroupedList[currentApplianceComputingRailDescription]);
			ProductsGroupedList[currentApplianceComputingRailDescription].Remove(rccbRailProductGroupModel);

			return caliberSum > Caliber63A;
		}

		protected bool IsElectricalVehicleStationOrLiftAppliance(IAppliance appliance)
		{
			return appliance.IsElectricVehicleChargingStation || appliance.IsLift;
		}

		protected virtual List<ApplianceComputingItemViewModel> GetAppliancesProtectedByRccb()
		{
			// Skips charging stations and lifts because they get their own groups.
			return Appliances.Where(acivm => acivm.IsQuantitySet && !IsElectricalVehicleStationOrLiftAppliance(acivm.Appliance) && !IsApplianceWithRcbo(acivm.Appliance)).ToList();
		}

		/// <summary>
		/// Advances past full or over-caliber rails and creates a group only when none exists at
		/// that Order, so existing rails are reused. Returns the final index so the next appliance
		/// never revisits earlier rails.
		/// </summary>
		private async Task<int> AddProductOnRccbRailAsync(int railIndex, KeyValuePair<ApplianceComputingItemViewModel, IProduct> keyValuePair)
		{
			ApplianceComputingItemViewModel appliance = keyValuePair.Key;
			IProduct product = keyValuePair.Value;

			for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
			{
				while (await CheckIfNewRailIsNeededAsync(railIndex, product, true).ConfigureAwait(false))
				{
					railIndex++;
					if (ProductsGroupedList.FirstOrDefault(pg => pg.Key.Order == railIndex).Key == null)
					{
						await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAOrHi).ConfigureAwait(false);
					}
				}

				await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
			}

			return railIndex;
		}

		private int GetInitialRailIndex()
		{
			int railIndex = 0;
			if (!ProductsGroupedList.Any())
			{
				railIndex = -1;
			}
			return railIndex;
		}

		/// <summary>
		/// Creates the group at railIndex if missing and places one unit of the entry at
		/// productIndex; an out-of-range index places nothing.
		/// </summary>
		private async Task AddProductOnNewRailAsync(Dictionary<ApplianceComputingItemViewModel, IProduct> productsByAppliances, int railIndex, int productIndex)
		{
			if (ProductsGroupedList.FirstOrDefault(pg => pg.Key.Order == railIndex).Key == null)
			{
				await AddNewProductGroupedAsync(ApplianceComputingRailType.RccbTypeAOrHi).ConfigureAwait(false);
			}

			ApplianceComputingItemViewModel applianceComputingItemViewModel = productsByAppliances.ElementAtOrDefault(productIndex).Key;
			IProduct productFromAppliance = productsByAppliances.ElementAtOrDefault(productIndex).Value;
			if (applianceComputingItemViewModel != null && productFromAppliance != null)
			{
				await AddProductOnRailAsync(railIndex, applianceComputingItemViewModel, productFromAppliance).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// Must run after the RCCB pass, since it excludes appliances by Id already found in any
		/// group.
		/// </summary>
		private List<ApplianceComputingItemViewModel> GetAppliancesWithRcbo()
		{
			// An appliance already given a rail of its own (charging station or lift) gets no RCBO too.
			return Appliances.Where(acivm => acivm.IsQuantitySet && IsApplianceWithRcbo(acivm.Appliance) && !ProductsGroupedList.Values.Any(groups => groups.Any(rpg => rpg.Appliance?.Id == acivm.Appliance.Id))).ToList();
		}

		private List<ApplianceComputingItemViewModel> GetElectricalVehicleStationOrLiftAppliances()
		{
			return Appliances.Where(acivm => acivm.IsQuantitySet && IsElectricalVehicleStationOrLiftAppliance(acivm.Appliance)).ToList();
		}

		/// <summary>
		/// Assumes a group with this Order exists, since its key is updated in place.
		/// </summary>
		private void UpdateCaliberNeeded(int railIndex)
		{
			KeyValuePair<ApplianceComputingRailDescription, List<RailProductGroupModel>> keyValuePair = ProductsGroupedList.FirstOrDefault(pg => pg.Key.Order == railIndex);
			List<RailProductGroupModel> railProductGroupModels = keyValuePair.Value;
			keyValuePair.Key.RealCaliberNeeded = GetCaliberSum(railProductGroupModels);
		}

		/// <summary>
		/// Meter boards keep their rails. Plain boards are padded up to MinimumNumberOfRail; for
		/// example, 1 rail gains 2 more. A reserve rail may then be added.
		/// </summary>
		private void CreateEmptyRailIfNeeded()
		{
			if (CurrentProjectService.IsMeterBoardConfigurationCreated)
			{
				return;
			}

			int rccbRailCount = CurrentProjectService.CurrentBoard.Rails.Count;
			if (rccbRailCount < MinimumNumberOfRail)
			{
				for (int railCount = rccbRailCount; railCount < MinimumNumberOfRail; railCount++)
				{
					CreateNewRail();
				}
			}

			CreateReserveRailIfNeeded();
		}
	}
}
