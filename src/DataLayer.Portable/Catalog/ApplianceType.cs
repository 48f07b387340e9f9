/*
 * Numbers appliance kinds in bands of ten, e.g. heating kinds in the 30s and gates in the 40s.
 * Several alias names share one value.
 */
namespace DataLayer.Portable.Catalog
{
	public enum ApplianceType
	{
		Undefined = 0,
		Lighting = 1,
		Socket = 2,
		SocketThreePhase = 3,
		Hob = 10,
		WashingMachine = 11,
		ElectricVehicleChargingSocket = 12,
		Freezer = 20,
		ComputerSocket = 21,
		SwimmingPool = 22,
		Photovoltaic = 23,
		ElectricVehicleChargingStation = 24,
		Lift = 25,
		Fridge = 26,
		Convector = 30,
		UnderfloorHeating = 31,
		HeatedTowelRail = 32,
		WaterHeater = 33,
		SolarWaterHeater = 34,
		HeatPump = 35,
		Gate = 40,
		MotorizedGate = 41,
		SwitchDisconnector = 50,
		SurgeProtection = 51,
		VoltageIndicator = 52,
		EnergyStorageKit = 60,
		EnergyManagementController = 61,

		// Names under which the app refers to this type, beside those above.
		CableProtection = 62,
		/// <summary>
		/// These aliases share the value 50, so turning 50 back into a name may give any of them;
		/// compare values, not names.
		/// </summary>
		MainIncomingDevice = SwitchDisconnector,
		MainIncomingDevice_AC = SwitchDisconnector,
		MainSwitch = SwitchDisconnector,
		/// <summary>
		/// Unlike the aliases, PeakAndSocket, PeakAndSocketCombo, Space and Transition take new
		/// values of their own.
		/// </summary>
		PeakAndSocket = 66,
		PeakAndSocketCombo = 67,
		PowerSurgeArrestor_Type2_C = SurgeProtection,
		Space = 69,
		Switch = SwitchDisconnector,
		Transition = 71,
		BoardVoltageIndicator = VoltageIndicator,
		SurgeProtectionDevice = SurgeProtection
	}
}
