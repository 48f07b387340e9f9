/*
 * Builds the locked display rows for one meter board slot, in a fixed order: selective main
 * circuit breaker, meter, main incoming protection device, and an isolating-switch device when it
 * is the slot's only appliance. Each static entry point creates a throwaway helper.
 * CreateMeterSlotProductList chains the Add steps, which each return the same helper so rows pile
 * up in Items. GetMeterSlotProductCount runs the same Has checks without building rows, so the
 * count matches the list for the same data. Products are looked up by id in the product
 * repository; device markings and texts come from rail product groups of the current project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using MvvmCross;
using RenroFen.Services;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.MeterBoard.Helpers
{
    internal class MeterSlotProductItemHelper
    {
        public const int ConstantMaxMeterItems = 4;
        public const int ConstantMaxMeterAboveDistributionItems = 3;

        private readonly IProductRepository _productRepository;

        private readonly IMeterBoardMeterSlot _meterBoardMeterSlot;
        private readonly string _meterApplianceText;
        private readonly string _meterLocationText;

        /// <summary>
        /// Resolves the product repository from the MvvmCross container, so the container must be
        /// set up before either static method runs.
        /// </summary>
        private MeterSlotProductItemHelper(IMeterBoardMeterSlot meterBoardMeterSlot, string meterApplianceText, string meterLocationText)
        {
            _productRepository = Mvx.IoCProvider.Resolve<IProductRepository>();

            _meterBoardMeterSlot = meterBoardMeterSlot;
            _meterApplianceText = meterApplianceText;
            _meterLocationText = meterLocationText;

            Items = new List<MeterProductItemViewModel>();
        }

        /// <summary>
        /// Collects rows in the order the Add steps run and is handed straight back to the caller.
        /// </summary>
        private List<MeterProductItemViewModel> Items { get; set; }

        public static List<MeterProductItemViewModel> CreateMeterSlotProductList(IMeterBoardMeterSlot meterBoardMeterSlot, string meterApplianceText, string locationText)
        {
            var helper = new MeterSlotProductItemHelper(meterBoardMeterSlot, meterApplianceText, locationText);
            // The chain order is the row order in the returned list; each step adds at most one
            // row.
            helper.AddSelectiveMainCircuitBreakerIfAny()
                .AddMeterProduct()
                .AddMainIncomingDeviceIfAny()
                .AddPhotovoltaicSwitchIfAlone();

            return helper.Items;
        }

        public static int GetMeterSlotProductCount(IMeterBoardMeterSlot meterBoardMeterSlot)
        {
            // Null texts are harmless here because the Has checks never read them.
            var helper = new MeterSlotProductItemHelper(meterBoardMeterSlot, null, null);

            // Each term mirrors one Add step's guard, so this sum equals the number of rows
            // CreateMeterSlotProductList would add for the same slot and repository contents.
            return (helper.HasSelectiveMainCircuitBreaker(out _) ? 1 : 0) +
                   (helper.HasMeterProduct(out _) ? 1 : 0) +
                   (helper.HasProtectionDevice(out var _) ? 1 : 0) +
                   (helper.HasPhotovoltaicApplianceAlone(out _) ? 1 : 0);
        }

        private MeterSlotProductItemHelper AddSelectiveMainCircuitBreakerIfAny()
        {
            if (!HasSelectiveMainCircuitBreaker(out var selectiveMainCircuitBreakerProduct))
            {
                return this;
            }

            var identification = GetSelectiveMainCircuitBreakerIdentification();
            // The caliber gets an ampere suffix, e.g. caliber 40 gives "40 A", and a title such as
            // "X2 - 40 A - " followed by the appliance text.
            var current = $"{selectiveMainCircuitBreakerProduct.Caliber} A";

            // No description is passed, so AddItem falls back to the slot location text.
            AddItem(selectiveMainCircuitBreakerProduct.ElectricSymbolFileName, $"{identification} - {current} - {_meterApplianceText}");

            return this;
        }

        private MeterSlotProductItemHelper AddMeterProduct()
        {
            if (!HasMeterProduct(out var meterProduct))
            {
                return this;
            }

            var identification = GetMeterIdentification();

            AddItem(meterProduct.ElectricSymbolFileName, $"{identification} - {_meterApplianceText}");

            return this;
        }

        private MeterSlotProductItemHelper AddMainIncomingDeviceIfAny()
        {
            if (!HasProtectionDevice(out var protectionDevice))
            {
                return this;
            }

            // Identification, appliance text and location all come from the device's rail product
            // group. If that group is not found, each is an empty string, and the empty location
            // makes AddItem use the slot location text instead.
            var identification = GetProtectionDeviceIdentification(protectionDevice.RailProductGroupGuid.Value);
            var current = $"{protectionDevice.Product.Caliber} A";
            var applianceText = GetProtectionDeviceApplianceText(protectionDevice.RailProductGroupGuid.Value);
            var locationText = GetProtectionDeviceLocationText(protectionDevice.RailProductGroupGuid.Value);

            AddItem(protectionDevice.Product.ElectricSymbolFileName, $"{identification} - {current} - {applianceText}", locationText);

            return this;
        }

        /// <summary>
        /// Builds the row the same way as the main incoming device. It differs only in the
        /// appliance selection done by FindProtectionDevice.
        /// </summary>
        private MeterSlotProductItemHelper AddPhotovoltaicSwitchIfAlone()
        {
            if (!HasPhotovoltaicApplianceAlone(out var protectionDevice))
            {
                return this;
            }

            var identification = GetProtectionDeviceIdentification(protectionDevice.RailProductGroupGuid.Value);
            var current = $"{protectionDevice.Product.Caliber} A";
            var applianceText = GetProtectionDeviceApplianceText(protectionDevice.RailProductGroupGuid.Value);
            var locationText = GetProtectionDeviceLocationText(protectionDevice.RailProductGroupGuid.Value);

            AddItem(protectionDevice.Product.ElectricSymbolFileName, $"{identification} - {current} - {applianceText}", locationText);

            return this;
        }

        private bool HasSelectiveMainCircuitBreaker(out IProduct selectiveMainCircuitBreakerProduct)
        {
            // An id of zero or below yields null here, so such an id means the slot has no
            // breaker.
            selectiveMainCircuitBreakerProduct = FindProductById(_meterBoardMeterSlot.IdSelectiveMainCircuitBreakerProduct);

            return selectiveMainCircuitBreakerProduct != null;
        }

        private bool HasMeterProduct(out IProduct meterProduct)
        {
            meterProduct = FindProductById(_meterBoardMeterSlot.IdMeterProduct);

            return meterProduct != null;
        }

        private bool HasProtectionDevice(out IMarkingProduct protectionDevice)
        {
            return FindProtectionDevice(false, out protectionDevice);
        }

        private bool HasPhotovoltaicApplianceAlone(out IMarkingProduct photovoltaicSwitch)
        {
            return FindProtectionDevice(true, out photovoltaicSwitch);
        }

        private string GetSelectiveMainCircuitBreakerIdentification()
        {
            // The marking is read from the slot's own SelectiveMainCircuitBreaker, not from the
            // product found by id. Sort and number are joined with no separator.
            var sort = _meterBoardMeterSlot.SelectiveMainCircuitBreaker.MarkingSort;
            var number = _meterBoardMeterSlot.SelectiveMainCircuitBreaker.MarkingNumber;

            return $"{sort}{number}";
        }

        private string GetMeterIdentification()
        {
            var sort = _meterBoardMeterSlot.MeterMarkingProduct.MarkingSort;
            var number = _meterBoardMeterSlot.MeterMarkingProduct.MarkingNumber;

            return $"{sort}{number}";
        }

        private string GetProtectionDeviceIdentification(Guid railProductGroupGuid)
        {
            // Each Get method resolves the services and searches for the rail product group again,
            // so one row costs three lookups.
            var currentProjectService = Mvx.IoCProvider.Resolve<ICurrentProjectService>();

            var railProductGroup = Mvx.IoCProvider.Resolve<IProjectService>().FindRailProductGroupByGuid(currentProjectService.CurrentProjectModel, railProductGroupGuid);

            if (railProductGroup == null)
            {
                return string.Empty;
            }

            var sort = railProductGroup.MarkingSort;
            var number = railProductGroup.MarkingNumber;

            return $"{sort}{number}";
        }

        private string GetProtectionDeviceApplianceText(Guid railProductGroupGuid)
        {
            var currentProjectService = Mvx.IoCProvider.Resolve<ICurrentProjectService>();

            var railProductGroup = Mvx.IoCProvider.Resolve<IProjectService>().FindRailProductGroupByGuid(currentProjectService.CurrentProjectModel, railProductGroupGuid);

            if (railProductGroup == null)
            {
                return string.Empty;
            }

            return railProductGroup.ApplianceText;
        }

        private string GetProtectionDeviceLocationText(Guid railProductGroupGuid)
        {
            var currentProjectService = Mvx.IoCProvider.Resolve<ICurrentProjectService>();

            var railProductGroup = Mvx.IoCProvider.Resolve<IProjectService>().FindRailProductGroupByGuid(currentProjectService.CurrentProjectModel, railProductGroupGuid);

            if (railProductGroup == null)
            {
                return string.Empty;
            }

            return railProductGroup.Location;
        }

        private IProduct FindProductById(int idProduct)
        {
            // Ids of zero or below count as absent without calling the repository.
            if (idProduct <= 0)
            {
                return null;
            }

            return _productRepository.FindById(idProduct);
        }

        private bool FindProtectionDevice(bool isPhotovoltaicRequest, out IMarkingProduct protectionDevice)
        {
            var appliances = _meterBoardMeterSlot.Appliances;

            // A photovoltaic row is only possible when the slot has exactly one appliance. With
            // zero or two or more appliances it is never added.
            if (isPhotovoltaicRequest && appliances.Count != 1)
            {
                protectionDevice = null;
                return false;
            }

            // The isolating-switch test must equal the request flag. A normal request takes
            // appliances that are not isolating switches; a photovoltaic request needs the single
            // appliance to be an isolating switch. So for one appliance, at most one of the two
            // requests succeeds. Either way the appliance must have a protection device.
            bool FilterByApplianceRequest(IMeterBoardMeterAppliance appliance)
            {
                return (appliance.MeterAppliance.MeterApplianceType == MeterApplianceType.IsolatingSwitch) == isPhotovoltaicRequest && appliance.ProtectionDevice != null;
            }

            // Only the first match in the Appliances order is used; later matching appliances
            // never produce a row.
            protectionDevice = appliances.FirstOrDefault(appliance => FilterByApplianceRequest(appliance))?.ProtectionDevice;

            return protectionDevice != null;
        }

        /// <summary>
        /// Every row is locked. A null, empty or whitespace description is replaced by the slot
        /// location text given at creation.
        /// </summary>
        private void AddItem(string electricSymbolFileName, string title, string description = null)
        {
            Items.Add(new MeterProductItemViewModel
            {
                IsLocked = true,
                ElectricSymbolFileName = electricSymbolFileName,
                Title = title,
                Description = string.IsNullOrWhiteSpace(description) ? _meterLocationText : description
            });
        }
    }
}
