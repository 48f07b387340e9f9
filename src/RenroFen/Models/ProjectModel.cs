/*
 * Wraps one stored project and one of its distribution board nodes as an editable model for the
 * views. The constructor reads the project structure version once and uses it to pick where the
 * distribution board, communication box, materials, product ids and meter board configuration come
 * from: the project itself for older structures, the node otherwise. It wraps each stored material
 * in a MaterialModel, replaces null lists on their owners with empty ones, and turns the stored
 * product ids across the meter board tree into catalog objects. The material add and remove
 * methods then keep each model list in step with the stored list it mirrors. Communication box
 * materials also create, initialize or reset the communication box model.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Installation;
using MvvmCross;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Models.Factory;
using RenroFen.Models.MeterBoard;
using RenroFen.Services;

namespace RenroFen.Models
{
    public class ProjectModel : MvxNotifyPropertyChanged, IDisposable
    {
        #region Fields

        /// <summary>
        /// Repositories used to turn stored product ids into catalog objects, both in the
        /// constructor and in the product property setters.
        /// </summary>
        private readonly IProductRepository _productRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IVisionCabinetProductRepository _visionCabinetProductRepository;
        private readonly IConsumerUnitProductRepository _consumerUnitProductRepository;
        private readonly IMainIncomingDeviceOptionRepository _mainIncomingDeviceOptionRepository;
        private readonly ILocalCatalogFactory _localCatalogFactory;
        private readonly IModelFactory<MeterBoardConfigurationModel, IMeterBoardConfiguration> _meterBoardConfigurationModelFactory;
        private readonly ISurgeProtectionProductRepository _surgeProtectionProductRepository;
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IMeterEnclosureProductRepository _meterEnclosureProductRepository;
        private readonly IMeterEnclosureKitProductRepository _meterEnclosureKitProductRepository;
        private readonly IMeterApplianceRepository _meterApplianceRepository;
        private readonly IEnergyManagementProductRepository _energyManagementProductRepository;
        private readonly IProjectStructureTreeService _projectStructureTreeService;
        private readonly IProjectRoomService _projectRoomService;
        private readonly IModelFactory<CommunicationBoxModel, ICommunicationBox> _communicationBoxModelFactory;
        private readonly IMaterialFactory _materialFactory;
        private readonly IModelFactory<MaterialModel, IMaterial> _materialModelFactory;
        /// <summary>
        /// Mirrors _storedMaterials entry for entry; each model wraps one stored IMaterial.
        /// </summary>
        private readonly List<MaterialModel> _materials = new List<MaterialModel>();
        /// <summary>
        /// These three lists mirror the project's lists of the same names, which live on the
        /// project whatever the structure version.
        /// </summary>
        private readonly List<MaterialModel> _wiringAccessoriesManuallyAddedMaterials = new List<MaterialModel>();
        private readonly List<MaterialModel> _boardManuallyAddedMaterials = new List<MaterialModel>();
        private readonly List<MaterialModel> _otherMaterials = new List<MaterialModel>();
        private DistributionBoardModel _distributionBoardModel;
        private CommunicationBoxModel _communicationBoxModel;
        private MeterBoardConfigurationModel _meterBoardConfigurationModel;
        private IVisionCabinetProduct _visionCabinetProduct;
        private IConsumerUnitProduct _consumerUnitProduct;
        private IProject _project;
        private ProjectDistributionBoardNode _distributionBoardNode;
        /// <summary>
        /// The same list instance the constructor read materials from, either on the project or on
        /// the node, so additions and removals land on the stored owner.
        /// </summary>
        private IList<IMaterial> _storedMaterials;
        /// <summary>
        /// Makes a second Dispose call do nothing.
        /// </summary>
        private bool _isDisposed;

        #endregion

        #region Constructor

        /// <summary>
        /// Order matters here: the structure version is read first because it selects the source of
        /// nearly everything else, and product lookups run before the meter board model is built.
        /// </summary>
        public ProjectModel(
            IProject project,
            ProjectDistributionBoardNode distributionBoardNode,
            IProductRepository productRepository,
            IProjectRepository projectRepository,
            IVisionCabinetProductRepository visionCabinetProductRepository,
            IConsumerUnitProductRepository consumerUnitProductRepository,
            IMainIncomingDeviceOptionRepository mainIncomingDeviceOptionRepository,
            ILocalCatalogFactory localCatalogFactory,
            IModelFactory<DistributionBoardModel, IDistributionBoard> distributionBoardModelFactory,
            IModelFactory<MeterBoardConfigurationModel, IMeterBoardConfiguration> meterBoardConfigurationModelFactory,
            IModelFactory<CommunicationBoxModel, ICommunicationBox> communicationBoxModelFactory,
            IMaterialFactory materialFactory,
            IModelFactory<MaterialModel, IMaterial> materialModelFactory,
            ISurgeProtectionProductRepository surgeProtectionProductRepository,
            IMarketFeatureService marketFeatureService,
            IMeterEnclosureProductRepository meterEnclosureProductRepository,
            IMeterEnclosureKitProductRepository meterEnclosureKitProductRepository,
            IMeterApplianceRepository meterApplianceRepository,
            IEnergyManagementProductRepository energyManagementProductRepository,
            IProjectStructureTreeService projectStructureTreeService,
            IProjectRoomService projectRoomService)
        {
            _projectStructureTreeService = projectStructureTreeService;
            // Assigned before the version check, because ReadProjectStructureVersion reads the
            // version from _project and not from its argument.
            _project = project;
            _distributionBoardNode = distributionBoardNode;
            _communicationBoxModelFactory = communicationBoxModelFactory;

            IList<IMaterial> materials;
            // Computed once for the whole constructor. A version string that fails to parse is
            // read as 0.0.0.
            var isOlderProject = ReadProjectStructureVersion(project).IsOlderThan420();
            if (isOlderProject)
            {
                // Update node 0 with data from project (from old version)
                if (Debugger.IsAttached) Debugger.Break();
                _distributionBoardModel = distributionBoardModelFactory.CreateInstance(project.DistributionBoard);
                _communicationBoxModel = communicationBoxModelFactory.CreateInstance(project.CommunicationBox);
                // A null list is replaced on the project itself, so _storedMaterials points at the
                // list the project keeps and later additions are stored.
                materials = project.Materials ?? (project.Materials = new List<IMaterial>());
            }
            else
            {
                // Current version, read it from node
                _distributionBoardModel = distributionBoardModelFactory.CreateInstance(distributionBoardNode.DistributionBoard);
                _communicationBoxModel = communicationBoxModelFactory.CreateInstance(distributionBoardNode.CommunicationBox);
                // Same replacement as the older branch, but on the node.
                materials = distributionBoardNode.Materials ?? (distributionBoardNode.Materials = new List<IMaterial>());
            }

            _storedMaterials = materials;
            _materialFactory = materialFactory;
            _materialModelFactory = materialModelFactory;
            _meterBoardConfigurationModelFactory = meterBoardConfigurationModelFactory;
            _productRepository = productRepository;
            _projectRepository = projectRepository;
            _visionCabinetProductRepository = visionCabinetProductRepository;
            _consumerUnitProductRepository = consumerUnitProductRepository;
            _mainIncomingDeviceOptionRepository = mainIncomingDeviceOptionRepository;
            _localCatalogFactory = localCatalogFactory;
            _surgeProtectionProductRepository = surgeProtectionProductRepository;
            _marketFeatureService = marketFeatureService;
            _meterEnclosureProductRepository = meterEnclosureProductRepository;
            _meterEnclosureKitProductRepository = meterEnclosureKitProductRepository;
            _meterApplianceRepository = meterApplianceRepository;
            _energyManagementProductRepository = energyManagementProductRepository;
            _projectRoomService = projectRoomService;

            // Each stored material gets a model; communication box products are also linked to the
            // communication box model.
            foreach (IMaterial material in materials)
            {
                var materialModel = materialModelFactory.CreateInstance(material);
                Materials.Add(materialModel);
                if (materialModel.Product.IsCommunicationBox)
                {
                    // When a box model exists and has no material, the first box material is
                    // attached directly. Other box materials go to UpdateCommunicationBox, which
                    // creates the box if the model is null. For example, with two box materials
                    // and a loaded box, the first is attached here and the second changes nothing,
                    // because the box already has a material.
                    if (_communicationBoxModel != null && _communicationBoxModel.Material == null)
                        _communicationBoxModel.Material = materialModel;
                    else
                        UpdateCommunicationBox(materialModel);
                }
            }

            // A null list is replaced with an empty one so the add and delete methods can call Add
            // and Remove on the project's list directly.
            if (project.WiringAccessoriesManuallyAddedMaterials != null)
            {
                foreach (IMaterial material in project.WiringAccessoriesManuallyAddedMaterials)
                {
                    var materialModel = materialModelFactory.CreateInstance(material);
                    WiringAccessoriesManuallyAddedMaterials.Add(materialModel);
                }
            }
            else
                project.WiringAccessoriesManuallyAddedMaterials = new List<IMaterial>();

            if (project.BoardManuallyAddedMaterials != null)
            {
                foreach (IMaterial material in project.BoardManuallyAddedMaterials)
                {
                    var materialModel = materialModelFactory.CreateInstance(material);
                    BoardManuallyAddedMaterials.Add(materialModel);
                }
            }
            else
                project.BoardManuallyAddedMaterials = new List<IMaterial>();

            if (project.OtherMaterials != null)
            {
                foreach (IMaterial material in project.OtherMaterials)
                {
                    var materialModel = materialModelFactory.CreateInstance(material);
                    OtherMaterials.Add(materialModel);
                }
            }
            else
                project.OtherMaterials = new List<IMaterial>();

            // Rooms are only created here for older structures.
            if (project.Rooms == null
                && isOlderProject)
                project.Rooms = new List<IRoom>();

            if (project.WiringAccessoriesOptions == null)
                project.WiringAccessoriesOptions = new List<int>();

            // A null id means no product is selected, which leaves the product null.
            var visionCabinetProductId = (isOlderProject ? project.IdProductForVisionCabinet : distributionBoardNode.IdProductForVisionCabinet);
            _visionCabinetProduct = visionCabinetProductId.HasValue ? _visionCabinetProductRepository.FindByIdProduct(visionCabinetProductId.Value) : null;

            var consumerUnitProductId = (isOlderProject ? project.IdProductForConsumerUnit : distributionBoardNode.IdProductForConsumerUnit);
            _consumerUnitProduct = consumerUnitProductId.HasValue ? _consumerUnitProductRepository.FindByIdProduct(consumerUnitProductId.Value) : null;

            // The accessories list is ensured on the owner chosen by version, while the
            // VisionCabinetProductAccessories property reads and writes the node in both cases.
            if (isOlderProject)
            {
                if (project.VisionCabinetProductAccessories == null)
                    project.VisionCabinetProductAccessories = new List<IAccessory>();
            }
            else
            {
                if (distributionBoardNode.VisionCabinetProductAccessories == null)
                    distributionBoardNode.VisionCabinetProductAccessories = new List<IAccessory>();
            }

            // Walks enclosures, kits, fields, meter slots and appliances, filling each product
            // object from its stored id. An id of 0 is treated as unset and skipped, except the
            // enclosure product, which is always looked up.
            var meterBoardConfiguration = (isOlderProject ? project.MeterBoardConfiguration : distributionBoardNode.MeterBoardConfiguration);
            if (meterBoardConfiguration != null)
            {
                foreach (var meterBoardEnclosure in meterBoardConfiguration.Enclosures)
                {
                    meterBoardEnclosure.MeterEnclosureProduct = _meterEnclosureProductRepository.FindByIdProduct(meterBoardEnclosure.IdProduct);
                    foreach (var meterBoardKit in meterBoardEnclosure.Kits)
                    {
                        if (meterBoardKit.IdProduct != 0)
                        {
                            meterBoardKit.MeterEnclosureKitProduct = _meterEnclosureKitProductRepository.FindByIdProduct(meterBoardKit.IdProduct);
                        }

                        foreach (var meterBoardField in meterBoardKit.Fields)
                        {
                            if (meterBoardField.IdSurgeProtectionDevice != 0)
                            {
                                // Assigns into the nested SurgeProtectionDevice object, so that
                                // object must exist whenever its id is nonzero; the same holds for
                                // the breaker, meter marking, protection device and controller
                                // below.
                                meterBoardField.SurgeProtectionDevice.Product = _productRepository.FindById(meterBoardField.IdSurgeProtectionDevice);
                            }

                            foreach (var meterSlot in meterBoardField.MeterSlots)
                            {
                                if (meterSlot.IdSelectiveMainCircuitBreakerProduct != 0)
                                {
                                    meterSlot.SelectiveMainCircuitBreaker.Product = _productRepository.FindById(meterSlot.IdSelectiveMainCircuitBreakerProduct);
                                }

                                if (meterSlot.IdMeterProduct != 0)
                                {
                                    meterSlot.MeterMarkingProduct.Product = _productRepository.FindById(meterSlot.IdMeterProduct);
                                }

                                foreach (var meterAppliance in meterSlot.Appliances)
                                {
                                    if (meterAppliance.IdMeterAppliance != 0)
                                    {
                                        meterAppliance.MeterAppliance = _meterApplianceRepository.FindById(meterAppliance.IdMeterAppliance);
                                    }

                                    if (meterAppliance.IdProtectionDeviceProduct != 0)
                                    {
                                        meterAppliance.ProtectionDevice.Product = _productRepository.FindById(meterAppliance.IdProtectionDeviceProduct);
                                    }
                                }
                            }
                        }
                    }
                }

                // The energy management system is optional; each of its three ids is resolved only
                // when nonzero.
                var energyManagementSystem = meterBoardConfiguration.EnergyManagementSystem;
                if (energyManagementSystem != null)
                {
                    if (energyManagementSystem.IdStorageKitProduct != 0)
                    {
                        energyManagementSystem.StorageKitProduct = _energyManagementProductRepository.FindByIdProduct(energyManagementSystem.IdStorageKitProduct);
                    }

                    if (energyManagementSystem.IdGridDisconnectorProduct != 0)
                    {
                        energyManagementSystem.GridDisconnectorProduct = _productRepository.FindById(energyManagementSystem.IdGridDisconnectorProduct);
                    }

                    if (energyManagementSystem.IdEnergyManagementController != 0)
                    {
                        energyManagementSystem.EnergyManagementController.Product = _productRepository.FindById(energyManagementSystem.IdEnergyManagementController);
                    }
                }

                // Built only after every product is filled in. With no configuration the model
                // stays null, and the rail lookups fall back to the distribution board rails.
                _meterBoardConfigurationModel = _meterBoardConfigurationModelFactory.CreateInstance(meterBoardConfiguration);
            }
        }

        #endregion

        #region Properties

        public IProject Project => _project;
        public ProjectDistributionBoardNode DistributionBoardNode => _distributionBoardNode;

        /// <summary>
        /// The setter writes through to the project and raises a change notification; the other
        /// setters in this class raise none.
        /// </summary>
        public Guid Guid
        {
            get => _project.Guid;
            set
            {
                _project.Guid = value;
                RaisePropertyChanged(() => Guid);
            }
        }

        /// <summary>
        /// The setter stores only the id on the node and fetches the product again by that id
        /// instead of keeping the passed instance. A null value clears both.
        /// </summary>
        public IVisionCabinetProduct VisionCabinetProduct
        {
            get => _visionCabinetProduct;
            set
            {
                _distributionBoardNode.IdProductForVisionCabinet = value?.IdProduct;
                _visionCabinetProduct = value == null ? null : _visionCabinetProductRepository.FindByIdProduct(value.IdProduct);
            }
        }

        /// <summary>
        /// Works the same way as VisionCabinetProduct, using the consumer unit repository.
        /// </summary>
        public IConsumerUnitProduct ConsumerUnitProduct
        {
            get => _consumerUnitProduct;
            set
            {
                _distributionBoardNode.IdProductForConsumerUnit = value?.IdProduct;
                _consumerUnitProduct = value == null ? null : _consumerUnitProductRepository.FindByIdProduct(value.IdProduct);
            }
        }

        public IList<IAccessory> VisionCabinetProductAccessories
        {
            get => _distributionBoardNode.VisionCabinetProductAccessories;
            set => _distributionBoardNode.VisionCabinetProductAccessories = value;
        }

        /// <summary>
        /// Created through the factory on first read and stored on the project, so later reads
        /// return the same catalog.
        /// </summary>
        public ILocalCatalog LocalCatalog
        {
            get
            {
                if (_project.LocalCatalog == null)
                    _project.LocalCatalog = _localCatalogFactory.Create();
                return _project.LocalCatalog;
            }
        }

        public IList<MaterialModel> Materials => _materials;

        public IList<MaterialModel> WiringAccessoriesManuallyAddedMaterials => _wiringAccessoriesManuallyAddedMaterials;

        public IList<MaterialModel> BoardManuallyAddedMaterials => _boardManuallyAddedMaterials;

        public IList<MaterialModel> OtherMaterials => _otherMaterials;

        /// <summary>
        /// The as cast yields null when the stored object is not an EnclosuresRowsPermutation.
        /// </summary>
        public EnclosuresRowsPermutation EnclosuresRowsPermutation
        {
            // The getter and the setter both follow the project version.
            get => (ReadProjectStructureVersion(_project).IsOlderThan420() ? _project.EnclosuresRowsPermutation : _distributionBoardNode.EnclosuresRowsPermutation) as EnclosuresRowsPermutation;
            set
            {
                if (ReadProjectStructureVersion(_project).IsOlderThan420())
                    _project.EnclosuresRowsPermutation = value;
                else
                    _distributionBoardNode.EnclosuresRowsPermutation = value;
            }
        }

        public DistributionBoardModel DistributionBoard => _distributionBoardModel;

        public CommunicationBoxModel CommunicationBox => _communicationBoxModel;

        public MeterBoardConfigurationModel MeterBoardConfigurationModel
        {
            get => _meterBoardConfigurationModel;
            set => _meterBoardConfigurationModel = value;
        }

        /// <summary>
        /// Not set anywhere in this class.
        /// </summary>
        public TreeNodeModel RootTreeNodeModel { get; set; }

        /// <summary>
        /// Builds a new list on each read. Meter board field rails replace the distribution board
        /// rails, and communication box rails are added in both cases. For example, two meter board
        /// fields with 3 and 2 rails plus a box with 1 rail give 6 rails, with none from the
        /// distribution board.
        /// </summary>
        public IEnumerable<DistributionRailModel> AllRails
        {
            get
            {
                var allRails = new List<DistributionRailModel>();

                if (MeterBoardConfigurationModel != null)
                {
                    // Get meter board rails
                    allRails.AddRange(MeterBoardConfigurationModel.Fields.SelectMany(field => field.Rails));
                }
                else if ((DistributionRails?.Any()).GetValueOrDefault())
                {
                    // Get distribution rails
                    allRails.AddRange(DistributionRails);
                }

                // Get communication box rails
                if ((CommunicationBoxRails?.Any()).GetValueOrDefault())
                    allRails.AddRange(CommunicationBoxRails);

                return allRails;
            }
        }

        public MvxObservableCollection<DistributionRailModel> DistributionRails
        {
            get
            {
                // Null when there is no distribution board model.
                return DistributionBoard?.Rails;
            }
        }

        public MvxObservableCollection<DistributionRailModel> CommunicationBoxRails
        {
            get
            {
                return CommunicationBox?.Rails;
            }
        }

        /// <summary>
        /// Unlike AllRails, a meter board returns only the rails of its selected field.
        /// </summary>
        public MvxObservableCollection<DistributionRailModel> RailsByBoard(bool isCommunicationBox)
        {
            if (isCommunicationBox)
                return CommunicationBoxRails;

            // It's a distribution board : is there a meter board configuration?
            return (MeterBoardConfigurationModel != null ? MeterBoardConfigurationModel.SelectedFieldModel.Rails : DistributionRails);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Rebuilds the meter board model from the node's configuration even for older structures.
        /// No product ids are looked up here, so product objects are used as they currently stand.
        /// </summary>
        public void UpdateMeterBoardConfigurationModel()
        {
            var meterBoardConfiguration = _distributionBoardNode.MeterBoardConfiguration;
            _meterBoardConfigurationModel = _meterBoardConfigurationModelFactory.CreateInstance(meterBoardConfiguration);
        }

        /// <summary>
        /// An id of 0 is ignored. Only the first material with that product id is removed, from
        /// both the model list and the project's list, whatever its quantity.
        /// </summary>
        public void DeleteBoardManuallyAddedProduct(int productId)
        {
            if (productId == 0)
                return;
            var material = BoardManuallyAddedMaterials.FirstOrDefault(m => m.IdProduct == productId);
            if (material != null)
            {
                BoardManuallyAddedMaterials.Remove(material);
                _project.BoardManuallyAddedMaterials.Remove(material.Material);
            }
        }

        /// <summary>
        /// Same removal rules as DeleteBoardManuallyAddedProduct, on the wiring accessories lists.
        /// </summary>
        public void DeleteWiringAccessoriesManuallyAddedProduct(int productId)
        {
            if (productId == 0)
                return;
            var material = WiringAccessoriesManuallyAddedMaterials.FirstOrDefault(m => m.IdProduct == productId);
            if (material != null)
            {
                WiringAccessoriesManuallyAddedMaterials.Remove(material);
                _project.WiringAccessoriesManuallyAddedMaterials.Remove(material.Material);
            }
        }

        /// <summary>
        /// Same removal rules, on the other materials lists.
        /// </summary>
        public void DeleteOtherProduct(int productId)
        {
            if (productId == 0)
                return;
            var material = OtherMaterials.FirstOrDefault(m => m.IdProduct == productId);
            if (material != null)
            {
                OtherMaterials.Remove(material);
                _project.OtherMaterials.Remove(material.Material);
            }
        }

        /// <summary>
        /// An existing entry is increased by quantity, or by 1 when quantity is not positive, so
        /// the default -1 counts as 1. A new entry gets the highest IdMaterial plus one: ids 1, 2
        /// and 5 give 6, and an empty list gives 1. The factories are resolved from the MvvmCross
        /// container here rather than taken from the injected fields.
        /// </summary>
        public void AddProductToOtherList(int productId, int quantity = -1)
        {
            if (productId == 0)
                return;
            var material = OtherMaterials.FirstOrDefault(m => m.IdProduct == productId);
            if (material != null)
            {
                material.Quantity += quantity > 0 ? quantity : 1;
            }
            else
            {
                var materialModelFactory = Mvx.IoCProvider.Resolve<IModelFactory<MaterialModel, IMaterial>>();
                var materialFactory = Mvx.IoCProvider.Resolve<IMaterialFactory>();

                material = materialModelFactory.CreateInstance(materialFactory.Create());
                if (OtherMaterials.Count == 0)
                    material.IdMaterial = 1;
                else
                    material.IdMaterial = OtherMaterials.Max(m => m.IdMaterial) + 1;
                material.IdProduct = productId;
                material.Quantity = quantity > 0 ? quantity : 1;
                AddOtherMaterial(material);
            }
        }

        #endregion

        #region Project

        /// <summary>
        /// The material is added to the stored list and the model list together; adding a
        /// communication box material may first create the communication box.
        /// </summary>
        public void AddMaterial(MaterialModel materialModel)
        {
            if (materialModel == null)
                return;
            // Runs before the material is stored, so a box material can create and initialize the
            // communication box first.
            UpdateCommunicationBox(materialModel);

            // The stored list is the one the materials were loaded from; the constructor
            // replaces a null list on its owner.
            _storedMaterials.Add(materialModel.Material);
            Materials.Add(materialModel);
        }

        /// <summary>
        /// Unlike AddProductToOtherList, no product id check or IdMaterial assignment happens here,
        /// so the caller sets them.
        /// </summary>
        public void AddWiringAccessoriesManullayAddedMaterial(MaterialModel materialModel)
        {
            if (materialModel == null)
                return;
            _project.WiringAccessoriesManuallyAddedMaterials.Add(materialModel.Material);
            WiringAccessoriesManuallyAddedMaterials.Add(materialModel);
        }

        public void AddOtherMaterial(MaterialModel materialModel)
        {
            if (materialModel == null)
                return;
            _project.OtherMaterials.Add(materialModel.Material);
            OtherMaterials.Add(materialModel);
        }

        /// <summary>
        /// The repository initializes the communication box across all distribution board nodes of
        /// the project. The model is then rebuilt from this node's box, replacing the previous
        /// model without resetting it.
        /// </summary>
        public void InitializeCommunicationBox()
        {
            _projectRepository.InitializeCommunicationBox(_projectStructureTreeService.GetProjectDistributionBoardNodes(_project));
            _communicationBoxModel = _communicationBoxModelFactory.CreateInstance(_distributionBoardNode.CommunicationBox);
        }

        /// <summary>
        /// Document types are only initialized when absent; the other Initialize methods below
        /// always call the repository.
        /// </summary>
        public void InitializeDocumentTypes()
        {
            if (_project.DocumentTypes == null)
                _projectRepository.InitializeDocumentTypes(_project, _marketFeatureService.HasDistributionBoard);
        }

        public void InitializeLabelingCutMarkType()
        {
            _projectRepository.InitializeLabelingCutMarkType(_project);
        }

        public void InitializeLabelingPaperType()
        {
            _projectRepository.InitializeLabelingPaperType(_project);
        }

        public void InitializeLayoutViews()
        {
            _projectRepository.InitializeLayoutViews(_project);
        }

        public void InitializeWiringAccessoriesRange()
        {
            _projectRepository.InitializeWiringAccessoriesRange(_project);
        }

        public void InitializeMountingAndProductType()
        {
            _projectRepository.InitializeMountingAndProductType(_project);
        }

        public void InitializeDistributionTreeNodeType()
        {
            _projectRepository.InitializeDistributionTreeNodeType(_project);
        }

        /// <summary>
        /// Skipped for markets without a distribution board. Each node gets a callback that
        /// supplies the default option; the lookup runs only if the repository invokes it, and the
        /// option's Id is cast to MainIncomingDeviceType.
        /// </summary>
        public void InitializeMainIncomingDeviceType()
        {
            if (!_marketFeatureService.HasDistributionBoard)
                return;

            foreach (ProjectDistributionBoardNode distributionBoardNode in _projectStructureTreeService.GetProjectDistributionBoardNodes(_project))
            {
                _projectRepository.InitializeMainIncomingDeviceType(
                    _project,
                    distributionBoardNode,
                    () => (MainIncomingDeviceType)_mainIncomingDeviceOptionRepository.FindDefaultOption().Id);
            }
        }

        /// <summary>
        /// Removal matches by material id, not by product id, in both the stored list and the model
        /// list. A missing match passes null to Remove, which then removes nothing.
        /// </summary>
        public void RemoveMaterial(MaterialModel materialModel)
        {
            if (materialModel == null)
                return;

            var materials = _storedMaterials;
            var material = materials.FirstOrDefault(m => m.IdMaterial == materialModel.IdMaterial);
            materials.Remove(material);

            var materialModelObject = Materials.FirstOrDefault(m => m.IdMaterial == materialModel.IdMaterial);
            Materials.Remove(materialModelObject);
            // Resets the box whenever the passed model is a box product, whether or not a matching
            // entry was found.
            RemoveCommunicationBox(materialModel);
        }

        /// <summary>
        /// The product must not be null, since its Id is read first. An existing entry's quantity
        /// is replaced by a positive quantity, or else raised by one: with quantity 3, passing 5
        /// gives 5 and passing nothing gives 4. A new entry gets the highest IdMaterial plus one.
        /// Returns the existing or new model, or null for id 0.
        /// </summary>
        public MaterialModel AddProductToMaterialList(IProduct product, int quantity = -1)
        {
            if (product.Id == 0)
                return null;

            var material = Materials.FirstOrDefault(m => m.IdProduct == product.Id);
            if (material != null)
            {
                material.Quantity = (quantity > 0 ? quantity : material.Quantity + 1);
            }
            else
            {
                material = _materialModelFactory.CreateInstance(_materialFactory.Create());
                if (Materials.Count == 0)
                    material.IdMaterial = 1;
                else
                    material.IdMaterial = Materials.Max(m => m.IdMaterial) + 1;
                material.IdProduct = product.Id;
                material.Quantity = quantity > 0 ? quantity : 1;
                AddMaterial(material);
            }

            return material;
        }

        #endregion

        #region IDisposable

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Only the distribution board model is disposed; the other references are just cleared,
        /// and members that read them find null afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!_isDisposed)
            {
                if (disposing)
                {
                    _distributionBoardModel.Dispose();
                }

                _distributionBoardModel = null;
                _project = null;
                _visionCabinetProduct = null;
                _consumerUnitProduct = null;

                _isDisposed = true;
            }
        }

        #endregion

        #region Communication box

        /// <summary>
        /// Non-box materials are ignored. When no box model exists, a box object is created on the
        /// node if missing and then wrapped. The box is initialized only when it has no material
        /// yet, so the first box material is the one used.
        /// </summary>
        private void UpdateCommunicationBox(MaterialModel materialModel)
        {
            if (materialModel.Product.IsCommunicationBox)
            {
                if (_communicationBoxModel == null)
                {
                    if (DistributionBoardNode.CommunicationBox == null)
                    {
                        DistributionBoardNode.CommunicationBox = new CommunicationBox();
                    }
                    _communicationBoxModel = _communicationBoxModelFactory.CreateInstance(_distributionBoardNode.CommunicationBox);
                }

                if (_communicationBoxModel.Material == null)
                {
                    _communicationBoxModel.InitializeAsync(materialModel);
                }
            }
        }

        /// <summary>
        /// Relies on the communication box model existing whenever a box material is removed.
        /// </summary>
        private void RemoveCommunicationBox(MaterialModel materialModel)
        {
            if (materialModel != null && materialModel.Product.IsCommunicationBox)
            {
                _communicationBoxModel.Reset();
            }
        }

        #endregion

        #region ComputedUsageFigures
        /// <summary>
        /// Sets four usage flags on the project. Wiring accessories depend on the project having
        /// rooms, enclosures exclude communication boxes, the box counts only once it has a
        /// material, and the address counts when any one of the four fields is set, so a postal
        /// code alone is enough.
        /// </summary>
        private void FillInComputedUsageFigures(IEnumerable<Product> projectProducts)
        {
            _project.UsageFigure.HasWiringAccessories = _projectRoomService.GetRooms(_project)?.Any() ?? false;
            _project.UsageFigure.HasEnclosures = projectProducts.Any(p => p.IsEnclosure && !p.IsCommunicationBox);
            _project.UsageFigure.HasCommunicationBox = (CommunicationBox?.Material != null);
            _project.UsageFigure.HasClientAddress =
                !string.IsNullOrEmpty(_project.Client.StreetAddress) ||
                !string.IsNullOrEmpty(_project.Client.StreetAddressSecondPart) ||
                !string.IsNullOrEmpty(_project.Client.PostalCode) ||
                !string.IsNullOrEmpty(_project.Client.City);
        }
        #endregion

        #region Version

        /// <summary>
        /// A version string that fails to parse is logged and read as 0.0.0, so callers still get a
        /// value they can compare.
        /// </summary>
        private Version ReadProjectStructureVersion(IProject project)
        {
            if (!Version.TryParse(_project.ProjectParameters.ProjectStructureVersion, out var v))
            {
                Logger.AddLog(nameof(ProjectModel), "Something went wrong while parsing the project structure version.", true);
                if (Debugger.IsAttached) Debugger.Break();
                return new Version(0, 0, 0);
            }
            return v;
        }

        #endregion

        #region Debug Only
        /// <summary>
        /// Calls to this method are removed unless DEBUG is defined. It prints one line for the
        /// given node, starting from the root when none is passed, and prints any exception instead
        /// of throwing it.
        /// </summary>
        [Conditional("DEBUG")]
        void DebugOnly_DisplayDistributionTree(ITreeNode treeNode = null)
        {
            treeNode = treeNode ?? _distributionBoardNode.RootTreeNode;
            try
            {
                var allRailProductsGroups = new List<IRailProductGroup>();
                foreach (var rail in this.DistributionBoard.Rails)
                {
                    allRailProductsGroups.AddRange(
                        rail.RailProductsGroups.Where(
                            rpg => !rpg.IsEmptyProduct()).Select(m => m.RailProductGroup));
                }

                // Display the tree nodes on the console
                Console.Write($"|-");
                // The indent has depth plus one dashes: depth 2 prints "|-" followed by three "
                // -".
                for (var i = 0; i <= treeNode.Depth; i++)
                {
                    Console.Write(" -");
                }
                // The root has depth -1. Nodes deeper than 0 are labelled from the matching
                // non-empty rail product group, looked up by GUID across all distribution board
                // rails.
                var msg = treeNode.Depth == -1 ? "Root: level= -1" : treeNode.NodeType.ToString();
                if (treeNode.Depth > 0)
                {
                    var railProductGroup = allRailProductsGroups.FirstOrDefault(rpg => rpg.Guid == treeNode.RailProductGroupGuid);
                    var strMarking = railProductGroup != null
                        ? $"{railProductGroup.MarkingSort}{railProductGroup.MarkingNumber}"
                        : string.Empty;
                    var strCaliber = railProductGroup?.RailProducts.FirstOrDefault() != null
                        ? railProductGroup.RailProducts[0].Product.CaliberWithUnit
                        : string.Empty;
                    msg = $"{strMarking} - {strCaliber}, group GUID {treeNode.RailProductGroupGuid}";
                }

                Console.WriteLine($"[{msg}]");
                if (treeNode.Children != null)
                    foreach (var childNode in treeNode.Children)
                    {
                    }
            }
            catch (Exception ex)
            {
                Console.Out.Flush();
                Console.WriteLine($"{ex}");
            }
        }
        #endregion
    }
}
