/*
 * Describes a distribution board in a form that Json.NET can store. Each linked catalog object
 * (enclosure, power source, cable, main incoming device, surge protection product) lives in a
 * private field behind a [JsonIgnore] property. Its setter copies the object's Id into a plain int
 * property, and only that int is serialized. After loading, only the ids are filled and the object
 * properties are null until something assigns them. Setting an Id property directly does not touch
 * the cached object, so the two can disagree.
 */
using System;
using System.Collections.Generic;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation
{
    public class DistributionBoard : BaseDataObject, IDistributionBoard
    {
        private ICable _cable;

        private IPowerSource _powerSource;

        private IProduct _mainIncomingDevice;

        private IProduct _enclosure;

        private ISurgeProtectionProduct _surgeProtectionProduct;

        public string Name { get; set; }

        public int IdEnclosure { get; set; }

        [JsonIgnore]
        public IProduct Enclosure
        {
            get
            {
                return _enclosure;
            }
            set
            {
                _enclosure = value;
                // Assigning null clears the cached enclosure but leaves IdEnclosure at its last
                // value; MainIncomingDevice and SurgeProtectionProduct instead reset their ids to
                // 0.
                if (value != null)
                    IdEnclosure = value.Id;
            }
        }

        public int IdPowerSource { get; set; }

        [JsonIgnore]
        public IPowerSource PowerSource
        {
            get
            {
                return _powerSource;
            }
            set
            {
                _powerSource = value;
                // As with Enclosure, null clears only the object and IdPowerSource keeps its
                // previous value.
                if (value != null)
                    IdPowerSource = value.Id;
            }
        }

        public int IdCable { get; set; }

        [JsonIgnore]
        public ICable Cable
        {
            get
            {
                return _cable;
            }
            set
            {
                _cable = value;
                // As with Enclosure, null clears only the object and IdCable keeps its previous
                // value.
                if (value != null)
                    IdCable = value.Id;
            }
        }

        public MainIncomingDeviceType MainIncomingDeviceType { get; set; }

        [JsonIgnore]
        public IProduct MainIncomingDevice
        {
            get
            {
                return _mainIncomingDevice;
            }
            set
            {
                _mainIncomingDevice = value;
                // Unlike the three setters above, null resets the id: assigning a device with Id 7
                // sets 7, then assigning null sets 0.
                IdMainIncomingDevice = _mainIncomingDevice?.Id ?? 0;
            }
        }

        public int IdMainIncomingDevice { get; set; }

        [JsonIgnore]
        public ISurgeProtectionProduct SurgeProtectionProduct
        {
            get
            {
                return _surgeProtectionProduct;
            }
            set
            {
                _surgeProtectionProduct = value;
                // Null resets the id to 0 here as well, matching MainIncomingDevice.
                IdSurgeProtectionProduct = _surgeProtectionProduct?.Id ?? 0;
            }
        }

        public int IdSurgeProtectionProduct { get; set; }

        public Guid GuidMainIncomingDeviceGroup { get; set; }

        public Guid[] GuidMainSurgeProtectionDeviceGroupArray { get; set; }

        /// <summary>
        /// Not initialized in this class, so it stays null until assigned, unlike CommunicationBox,
        /// which starts with an empty list.
        /// </summary>
        public List<IDistributionRail> DistributionRails { get; set; }

        public BoardWizardSettings WizardSettings { get; set; }
    }
}
