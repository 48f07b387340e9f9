/*
 * Contract for a catalog appliance: its type and mode, display texts, pictogram, use factor,
 * outdoor flag, residual-current protection type and linked products. It also carries read-only
 * Is... flags, one per appliance kind.
 */
using System.Collections.Generic;

namespace DataLayer.Portable.Catalog
{
	public interface IAppliance : IBaseDataObject
	{
		Catalog.ApplianceType ApplianceType { get; set; }

		ApplianceMode ApplianceMode { get; set; }

		int Order { get; set; }

		string Name { get; set; }

		string Label { get; set; }

		string PictogramFileName { get; set; }

		string CustomText { get; set; }

		string VocalTerm { get; set; }

		/// <summary>
		/// Nullable, so an appliance may carry no use factor at all.
		/// </summary>
		decimal? UseFactor { get; set; }

		bool IsOutdoor { get; set; }

		Catalog.ResidualCurrentProtectionType ResidualCurrentProtectionType { get; set; }

		IEnumerable<IProduct> Products { get; set; }

		string PictogramFilePath { get; set; }

		/// <summary>
		/// The Is... flags have only getters in this contract, so callers cannot set them directly.
		/// </summary>
		bool IsLighting { get; }

		bool IsSocket { get; }

		bool IsSocketThreePhase { get; }

		bool IsMotorizedGate { get; }

		bool IsElectricVehicleChargingStation { get; }

		bool IsLift { get; }

		bool IsElectricVehicleChargingSocket { get; }

		bool IsHob { get; }

		bool IsWashingMachine { get; }

		bool IsFreezer { get; }

		bool IsComputer { get; }

		bool IsConvector { get; }

		bool IsUnderfloorHeating { get; }

		bool IsHeatedTowelRail { get; }

		bool IsWaterHeater { get; }

		bool IsSolarWaterHeater { get; }

		bool IsHeatPump { get; }

		bool IsSwimmingPool { get; }

		bool IsPhotovoltaic { get; }

		bool IsResidualCurrentCircuitBreaker { get; }

		bool IsSwitchDisconnector { get; }

		bool IsSurgeProtection { get; }

        bool IsVoltageIndicator { get; }
    }
}
