/*
 * Plans German-market distribution-board rails by deciding which appliances get an RCBO and which
 * share an RCCB, then heading each RCCB rail with a suitable RCCB. ComputeRccbProductsAsync sets
 * the order of work: RCCB-protected products and charging-station or photovoltaic units are laid
 * out (only under a TypeAc preference), then lifts, then rails are reordered and RCCBs are
 * inserted. CheckIfNewRailIsNeededAsync and IsCaliberTooHighAsync decide during layout when a rail
 * is full. The inherited ProductsGroupedList, Appliances and RccbCount carry the state that these
 * steps share.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.ViewModels.Items;

namespace RenroFen.Services.Implementation.ApplianceComputing
{
	public class ApplianceComputingGermanStandardService : ApplianceComputingVdeStandardService
	{
		/// <summary>
		/// Used by CheckIfNewRailIsNeededAsync: once a rail already holds 6 groups (6 &gt; 6 - 1),
		/// the next RCCB-protected product opens a new rail.
		/// </summary>
		private const int ConstantMaxNumberProductProtectedByRccb = 6;
		/// <summary>
		/// Exposed through MinimumNumberOfRail.
		/// </summary>
		private const int ConstantMinimumNumberOfRail = 4;

		public ApplianceComputingGermanStandardService(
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
				railProductGroupModelFactory, applianceRepository, productRepository, enclosureService, userDialogs, projectStateService, projectBoardNodeService, true)
		{
		}

		protected override int MinimumNumberOfRail => ConstantMinimumNumberOfRail;

		/// <summary>
		/// The preferred electrical behavior is simply the residual current device type chosen in
		/// the options.
		/// </summary>
		protected override ProductElectricalBehaviorType GetPreferredElectricalBehavior()
		{
			return OptionsService.PreferredResidualCurrentDeviceType;
		}

		/// <summary>
		/// Under a TypeB preference every appliance except a lift gets an RCBO. Otherwise only
		/// three-phase socket appliances and those needing no residual current protection do.
		/// Example: a single-phase socket appliance that needs protection returns false under
		/// TypeAc and true under TypeB.
		/// </summary>
		protected override bool IsApplianceWithRcbo(IAppliance appliance)
		{
			return OptionsService.PreferredResidualCurrentDeviceType == ProductElectricalBehaviorType.TypeB ? !IsLiftAppliance(appliance) : appliance.IsSocketThreePhase || !IsResidualCurrentProtectionDeviceRequired(appliance);
		}

		/// <summary>
		/// Builds the RCCB part of the layout; placing lifts before the reorder and RCCBs after it
		/// means every rail already holds its final content when its RCCB is chosen.
		/// </summary>
		protected override async Task ComputeRccbProductsAsync()
		{
			// AddRccbOnRailAsync increments this once per RCCB it places, so it is reset here to
			// count only this run.
			RccbCount = 0;

			// Under TypeB, IsApplianceWithRcbo already routes every non-lift appliance to an RCBO,
			// so only lifts remain to be placed here.
			if (OptionsService.PreferredResidualCurrentDeviceType == ProductElectricalBehaviorType.TypeAc)
			{
				await ComputeProductProtectedByRccbAsync().ConfigureAwait(false);
				await ComputeElectricalVehicleStationAsync().ConfigureAwait(false);
			}
			// Lifts are placed whatever the preferred type, each unit on a rail of its own.
			await ComputeLiftAsync().ConfigureAwait(false);

			ReorderRailsByRccbCaliber();

			await AddRccbOnRailsAsync().ConfigureAwait(false);
			// Runs after the per-rail insertions, so RccbCount already reflects them.
			await AddMinimumDefaultRccbIfNeededAsync().ConfigureAwait(false);
		}

		/// <summary>
		/// Answers whether an RCCB of the given product would push the rail over the preferred RCD
		/// caliber. It adds a temporary RCCB group to the rail, sums the calibers and removes the
		/// group again, so the layout is unchanged. Example: a sum of 45 against a preferred
		/// caliber of 40 returns true.
		/// </summary>
		protected override async Task<bool> IsCaliberTooHighAsync(int railIndex, IProduct product)
		{
			RailProductGroupModel rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(null, product).ConfigureAwait(false);
			rccbRailProductGroupModel.Appliance = await ApplianceRepository.GetFirstRccbAppliance().ConfigureAwait(false);

			// The rail is found by its Order, not by its position in the dictionary; a rail with
			// this Order must exist for the indexer below to work.
			var railDescription = ProductsGroupedList.Keys.FirstOrDefault(applianceComputingRailDescription => applianceComputingRailDescription.Order == railIndex);
			ProductsGroupedList[railDescription].Add(rccbRailProductGroupModel);
			decimal caliberSum = GetCaliberSum(ProductsGroupedList[railDescription]);

			// Removing the trial group keeps the check free of side effects, whatever the result.
			ProductsGroupedList[railDescription].Remove(rccbRailProductGroupModel);
			return caliberSum > OptionsService.PreferredRcdCaliber;
		}

		/// <summary>
		/// The checks run in a fixed order: no rail yet, a full enclosure, module overflow, then
		/// (for RCCB rails only) caliber or product count.
		/// </summary>
		protected override async Task<bool> CheckIfNewRailIsNeededAsync(int railIndex, IProduct product, bool isRccbRequired)
		{
			if (!ProductsGroupedList.Any())
			{
				return true; // no rail created, so new one is needed
			}

			// When the enclosure has no room left, the product stays on the current rail even if
			// it overflows it.
			if (!IsRoomLeftInEnclosure)
			{
				return false;
			}

			// Example: 10 modules already mounted plus a 3-module product exceed a limit of 12 and
			// force a new rail.
			if (GetNumberModuleMountedOnRail(railIndex, isRccbRequired) + product.NumberModule > NumberModuleMaxOnRail)
			{
				return true;
			}

			// Rails without an RCCB are limited only by modules. The product count here is taken
			// by dictionary position through ElementAtOrDefault, while the caliber check looks the
			// rail up by Order.
			return isRccbRequired && (await IsCaliberTooHighAsync(railIndex, product).ConfigureAwait(false) || GetNumberProductMountedOnRail(railIndex) > ConstantMaxNumberProductProtectedByRccb - 1);
		}

		/// <summary>
		/// Picks an RCCB that matches the rail's content and inserts it at index 0 so it heads the
		/// rail. Power-supply rails get none. Each lookup tries a quick-connect product first when
		/// one is required, then falls back to a standard one. RccbCount grows only when a product
		/// is found.
		/// </summary>
		protected override async Task AddRccbOnRailAsync(KeyValuePair<ApplianceComputingRailDescription, List<RailProductGroupModel>> keyValuePair)
		{
			List<RailProductGroupModel> railProductGroups = keyValuePair.Value;
			// The caliber comes from the rail description, not from a fresh sum of the groups.
			decimal caliberSum = keyValuePair.Key.RealCaliberNeeded;
			if (keyValuePair.Key.RailType == ApplianceComputingRailType.PowerSupply)
			{
				return;
			}

			IProduct newProduct;
			// The lift check comes first, so a rail holding both a lift and a charging station
			// gets the lift RCCB.
			if (IsLiftAppliances(railProductGroups))
			{
				newProduct = await ProductRepository.GetRccbForElectricalVehicleStationOfLift(IsQuickConnectRequired, caliberSum, true).ConfigureAwait(false);

				if (newProduct == null && IsQuickConnectRequired)
				{
					newProduct = await ProductRepository.GetRccbForElectricalVehicleStationOfLift(false, caliberSum, true).ConfigureAwait(false);
				}
			}
			else if (IsElectricalVehicleStationOrPhotovoltaicAppliances(railProductGroups))
			{
				newProduct = await ProductRepository.GetRccbForElectricalVehicleStationOrPhotovoltaicForGermanMarket(IsQuickConnectRequired).ConfigureAwait(false);

				if (newProduct == null && IsQuickConnectRequired)
				{
					newProduct = await ProductRepository.GetRccbForElectricalVehicleStationOrPhotovoltaicForGermanMarket(isQuickConnect: false).ConfigureAwait(false);
				}
			}
			else
			{
				newProduct = await ProductRepository.GetFirstRccbByCaliberSumForGermanMarket(IsQuickConnectRequired, caliberSum).ConfigureAwait(false);

				if (newProduct == null && IsQuickConnectRequired)
				{
					newProduct = await ProductRepository.GetFirstRccbByCaliberSumForGermanMarket(isQuickConnect: false, caliberSum: caliberSum).ConfigureAwait(false);
				}
			}

			if (newProduct != null)
			{
				RailProductGroupModel rccbRailProductGroupModel = await CreateRailProductGroupModelAsync(null, newProduct).ConfigureAwait(false);
				rccbRailProductGroupModel.Appliance = await ApplianceRepository.GetFirstRccbAppliance().ConfigureAwait(false);
				// When no RCCB appliance is found, the group is still inserted, with its
				// ApplianceText left unset.
				if (rccbRailProductGroupModel.Appliance != null)
				{
					rccbRailProductGroupModel.ApplianceText = rccbRailProductGroupModel.Appliance.Label;
				}

				railProductGroups.Insert(0, rccbRailProductGroupModel);
				RccbCount++;
			}
		}

		/// <summary>
		/// An appliance is protected by a shared RCCB only if a quantity is set and it is neither a
		/// charging station, a photovoltaic unit nor a lift, and gets no RCBO.
		/// </summary>
		protected override List<ApplianceComputingItemViewModel> GetAppliancesProtectedByRccb()
		{
			return Appliances.Where(acivm => acivm.IsQuantitySet && !IsElectricalVehicleStationOrPhotovoltaicOrLiftAppliance(acivm.Appliance) && !IsApplianceWithRcbo(acivm.Appliance)).ToList();
		}
        
		private bool IsElectricalVehicleStationOrPhotovoltaicOrLiftAppliance(IAppliance appliance)
		{
			return appliance.IsElectricVehicleChargingStation || appliance.IsLift || appliance.IsPhotovoltaic;
        }

        private static bool IsElectricalVehicleStationApplianceOrPhotovoltaic(IAppliance appliance)
        {
            return appliance.IsElectricVehicleChargingStation || appliance.IsPhotovoltaic;
        }

        private static bool IsLiftAppliance(IAppliance appliance)
        {
            return appliance.IsLift;
        }

        private static bool IsLiftAppliances(List<RailProductGroupModel> railProductGroups)
        {
            return railProductGroups.Any(rpg => IsLiftAppliance(rpg.Appliance));
        }

        private static bool IsElectricalVehicleStationOrPhotovoltaicAppliances(List<RailProductGroupModel> railProductGroups)
        {
            return railProductGroups.Any(rpg => IsElectricalVehicleStationApplianceOrPhotovoltaic(rpg.Appliance));
        }

        /// <summary>
        /// Returns zero when railIndex lies beyond the dictionary, because ElementAtOrDefault then
        /// yields a pair whose Value is null.
        /// </summary>
        private decimal GetNumberProductMountedOnRail(int railIndex)
        {
            List<RailProductGroupModel> productsOnRail = ProductsGroupedList.ElementAtOrDefault(railIndex).Value;
            return productsOnRail?.Count ?? decimal.Zero;
        }

        private List<ApplianceComputingItemViewModel> GetLiftAppliances()
        {
            return Appliances.Where(acivm => acivm.IsQuantitySet && IsLiftAppliance(acivm.Appliance)).ToList();
        }

        private List<ApplianceComputingItemViewModel> GetElectricalVehicleStationOrPhotovoltaicAppliances()
        {
            return Appliances.Where(acivm => acivm.IsQuantitySet && IsElectricalVehicleStationApplianceOrPhotovoltaic(acivm.Appliance)).ToList();
        }

        /// <summary>
        /// Gives every unit of every lift its own ElectricalVehicleStationOrLift rail. railIndex
        /// starts at the last existing rail and moves up once per added rail. Example: with 3
        /// rails, a lift of quantity 2 is placed at indexes 3 and 4. Lifts whose product cannot be
        /// resolved are skipped.
        /// </summary>
        private async Task ComputeLiftAsync()
        {
            List<ApplianceComputingItemViewModel> liftAppliances = GetLiftAppliances();

            int railIndex = ProductsGroupedList.Count - 1;
            foreach (ApplianceComputingItemViewModel appliance in liftAppliances)
            {
                IProduct product = GetProductFromAppliance(appliance);
                if (product != null)
                {
                    for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
                    {
                        railIndex++;
                        await AddNewProductGroupedAsync(ApplianceComputingRailType.ElectricalVehicleStationOrLift).ConfigureAwait(false);
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                    }
                }
            }
        }

        /// <summary>
        /// Places charging stations and photovoltaic units the same way as lifts, one unit per new
        /// rail. It is only called under a TypeAc preference.
        /// </summary>
        private async Task ComputeElectricalVehicleStationAsync()
        {
            List<ApplianceComputingItemViewModel> vehicleStationOrPhotovoltaicAppliances = GetElectricalVehicleStationOrPhotovoltaicAppliances();

            int railIndex = ProductsGroupedList.Count - 1;
            foreach (ApplianceComputingItemViewModel appliance in vehicleStationOrPhotovoltaicAppliances)
            {
                IProduct product = GetProductFromAppliance(appliance);
                if (product != null)
                {
                    for (int applianceIndex = 0; applianceIndex < appliance.Quantity; applianceIndex++)
                    {
                        railIndex++;
                        await AddNewProductGroupedAsync(ApplianceComputingRailType.ElectricalVehicleStationOrLift).ConfigureAwait(false);
                        await AddProductOnRailAsync(railIndex, appliance, product).ConfigureAwait(false);
                    }
                }
            }
        }
    }
}
