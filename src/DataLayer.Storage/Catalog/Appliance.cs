/*
 * Maps one appliance catalog row to the SQLite table Appliance and carries its display and
 * electrical attributes. Only the plain properties are stored; members marked Ignore are not.
 * Those are the related Products, the resolved pictogram path and every Is flag. The Is flags are
 * computed on each read. All but one compare ApplianceType with a single enum value, while the
 * residual current circuit breaker flag compares Name with a constant, so it can be true for any
 * ApplianceType.
 */
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    /// <summary>
    /// The table name is given explicitly, so renaming the class does not change which table is
    /// read.
    /// </summary>
    [SQLite.Table("Appliance")]
    public class Appliance : GuidBasedObject, IAppliance
    {
		#region Properties

		/// <summary>
		/// Primary key stored in the column IdAppliance while the property is exposed as Id;
		/// queries written against the raw table must use the column name.
		/// </summary>
		[PrimaryKey]
        [Column("IdAppliance")]
        public int Id { get; set; }

		public int Order { get; set; }

        public string PictogramFileName { get; set; }

		public string Label { get; set; }

		public string Name { get; set; }

		public string CustomText { get; set; }

		/// <summary>
		/// Neither a column nor serialized, so it is null after a load or a deserialize until
		/// something assigns it.
		/// </summary>
		[Ignore]
		[JsonIgnore]
		public IEnumerable<IProduct> Products { get; set; }
        
        /// <summary>
        /// Ignored by both SQLite and JSON, unlike PictogramFileName, which is stored; it stays
        /// null until set in memory.
        /// </summary>
        [Ignore]
		[JsonIgnore]
		public string PictogramFilePath { get; set; }

		public string VocalTerm { get; set; }

		public bool IsOutdoor { get; set; }

        public decimal? UseFactor { get; set; }

        /// <summary>
        /// Drives nearly all the Is flags below. sqlite-net stores enum properties as their integer
        /// value by default, so reordering enum members would change what stored rows mean.
        /// </summary>
        public ApplianceType ApplianceType { get; set; }
       
        public ApplianceMode ApplianceMode { get; set; }

        public ResidualCurrentProtectionType ResidualCurrentProtectionType { get; set; }

        /// <summary>
        /// Each of these flags is marked Ignore only for SQLite, not JsonIgnore, so Json.NET still
        /// writes them when an Appliance is serialized. Having no setter, they are not set when
        /// JSON is read back.
        /// </summary>
        [Ignore]
        public bool IsLighting
        {
            get
            {
                return ApplianceType == ApplianceType.Lighting;
            }
        }

        [Ignore]
        public bool IsSocket
        {
            get
            {
                return ApplianceType == ApplianceType.Socket;
            }
        }

        [Ignore]
        public bool IsSocketThreePhase
        {
            get
            {
                return ApplianceType == ApplianceType.SocketThreePhase;
            }
        }

        [Ignore]
        public bool IsMotorizedGate
        {
            get
            {
                return ApplianceType == ApplianceType.MotorizedGate;
            }
        }

        [Ignore]
        public bool IsElectricVehicleChargingStation
        {
            get
            {
                return ApplianceType == ApplianceType.ElectricVehicleChargingStation;
            }
        }

        [Ignore]
        public bool IsLift
        {
            get
            {
                return ApplianceType == ApplianceType.Lift;
            }
        }

        [Ignore]
        public bool IsElectricVehicleChargingSocket
        {
            get
            {
                return ApplianceType == ApplianceType.ElectricVehicleChargingSocket;
            }
        }

        [Ignore]
        public bool IsHob
        {
            get
            {
                return ApplianceType == ApplianceType.Hob;
            }
        }

        [Ignore]
        public bool IsWashingMachine
        {
            get
            {
                return ApplianceType == ApplianceType.WashingMachine;
            }
        }

        [Ignore]
        public bool IsFreezer
        {
            get
            {
                return ApplianceType == ApplianceType.Freezer;
            }
        }

        [Ignore]
        public bool IsComputer
        {
            get
            {
                // True only for ApplianceType.ComputerSocket; this is the one flag whose enum
                // member name differs from the property name.
                return ApplianceType == ApplianceType.ComputerSocket;
            }
        }


        [Ignore]
        public bool IsConvector
        {
            get
            {
                return ApplianceType == ApplianceType.Convector;
            }
        }

        [Ignore]
        public bool IsUnderfloorHeating
        {
            get
            {
                return ApplianceType == ApplianceType.UnderfloorHeating;
            }
        }

        [Ignore]
        public bool IsHeatedTowelRail
        {
            get
            {
                return ApplianceType == ApplianceType.HeatedTowelRail;
            }
        }

        [Ignore]
        public bool IsWaterHeater
        {
            get
            {
                return ApplianceType == ApplianceType.WaterHeater;
            }
        }

        [Ignore]
        public bool IsSolarWaterHeater
        {
            get
            {
                return ApplianceType == ApplianceType.SolarWaterHeater;
            }
        }

        [Ignore]
        public bool IsHeatPump
        {
            get
            {
                return ApplianceType == ApplianceType.HeatPump;
            }
        }

        [Ignore]
        public bool IsSwimmingPool
        {
            get
            {
                return ApplianceType == ApplianceType.SwimmingPool;
            }
        }

        [Ignore]
        public bool IsPhotovoltaic
        {
            get
            {
                return ApplianceType == ApplianceType.Photovoltaic;
            }
        }

        /// <summary>
        /// Unlike the other flags, this one ignores ApplianceType and tests Name with ordinal,
        /// case-sensitive equality against ConstantResidualCurrentCircuitBreaker; a null Name gives
        /// false.
        /// </summary>
        [Ignore]
        public bool IsResidualCurrentCircuitBreaker
        {
            get
            {
                return Name == ConstantResidualCurrentCircuitBreaker;
            }
        }

        [Ignore]
        public bool IsSwitchDisconnector
        {
            get
            {
                return ApplianceType == ApplianceType.SwitchDisconnector;
            }
        }

        [Ignore]
        public bool IsSurgeProtection
        {
            get
            {
                return ApplianceType == ApplianceType.SurgeProtection;
            }
        }
        
        [Ignore]
        public bool IsVoltageIndicator
        {
            get
            {
                return ApplianceType == ApplianceType.VoltageIndicator;
            }
        }
         
        #endregion

        #region Fields
        /// <summary>
        /// Exact Name value that marks an appliance as a residual current circuit breaker; any
        /// difference in case or spelling in stored data makes IsResidualCurrentCircuitBreaker
        /// false.
        /// </summary>
        private const string ConstantResidualCurrentCircuitBreaker = "Interrupteur_differentiel";
        
        #endregion
    }
}
