/*
 * Runs the second page of a distribution board wizard. It shows building type, power line type,
 * lightning protection, upstream surge protection and economic or standard solution as one flat
 * list of selectable rows, and keeps a matching surge protection device choice up to date. The
 * shared BoardWizardLogic holds the answers and must be set before Initialize, which fills it with
 * defaults or from the board's stored surge protection product and then builds the rows. Each tap
 * goes through OnSelectionChanged, which updates the logic, syncs the paired rows and usually
 * reruns the product lookup. SaveChangesAsync then writes the building type and adds the devices
 * found, plus a voltage indicator if one is wanted.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation.WiringAccessories;
using DataLayer.Storage.Catalog;
using Message.Portable.Resources;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Extensions;
using RenroFen.Logic;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Items;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.ViewModels.Projects.DistributionBoard.Wizard
{
    public class BoardWizardSecondPageViewModel
        : BaseViewModel
    {
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectStateService _projectStateService;
        private readonly IApplianceRepository _applianceRepository;
        private readonly IProductRepository _productRepository;
        private readonly ISurgeProtectionRepository _surgeProtectionRepository;
        private readonly ISurgeProtectionProductRepository _surgeProtectionProductRepository;
        private readonly IProjectStructureTreeService _projectStructureTreeService;

        /// <summary>
        /// The three fields below hold the last lookup result from UpdateSurgeProtectionDevice: the
        /// matched surge protection, the first product picked for it, and the link record between
        /// the two. SaveChangesAsync reads them without repeating the lookup.
        /// </summary>
        private ISurgeProtection _surgeProtection;
        private IProduct _surgeProtectionDevice;
        private ISurgeProtectionProduct _surgeProtectionProduct;
        private ConstructionSiteType _constructionSiteType;
        private ConstructionSiteTypeItemViewModel _constructionTypeHouse;
        private ConstructionSiteTypeItemViewModel _constructionTypeFlat;
        private PowerLineTypeItemViewModel _lineOverhead;
        private PowerLineTypeItemViewModel _lineUnderground;
        private LightningProtectionSystemItemViewModel _lpsYes;
        private LightningProtectionSystemItemViewModel _lpsNo;
        private SurgeProtectionDeviceItemViewModel _spdYes;
        private SurgeProtectionDeviceItemViewModel _spdNo;
        private SurgeProtectionDeviceSolutionItemViewModel _spdSolutionEconomic;
        private SurgeProtectionDeviceSolutionItemViewModel _spdSolutionStandard;
        private GenericKeyValueCommandItemViewModel _spdSolutionType;
        private GenericKeyValueCommandItemViewModel _spdSolutionResult;
        /// <summary>
        /// Number of products left after filtering by fuse. SaveChangesAsync passes it as the
        /// device count, for example 2 when a standard solution matches two fused products.
        /// </summary>
        private int _quantitySurgeProtectionDevice;

        /// <summary>
        /// Rows in display order: a section header followed by its options. InitializePage only
        /// appends, so calling it twice would duplicate every row.
        /// </summary>
        private MvxObservableCollection<MvxNotifyPropertyChanged> _items = new MvxObservableCollection<MvxNotifyPropertyChanged>();
        public MvxObservableCollection<MvxNotifyPropertyChanged> Items { get { return _items; } }

        /// <summary>
        /// Shared wizard state. Initialize reads and writes it right away, so it must be assigned
        /// before Initialize runs.
        /// </summary>
        public BoardWizardLogic BoardWizardLogic
        {
            get;
            set;
        }

        public BoardWizardFirstPageViewModel BoardWizardFirstPageViewModel
        {
            get;
            set;
        }

        public BoardWizardSecondPageViewModel(ICurrentProjectService currentProjectService,
                                              IProjectService projectService,
                                              IProjectStateService projectStateService,
                                              IApplianceRepository applianceRepository,
                                              IProductRepository productRepository,
                                              ISurgeProtectionRepository surgeProtectionRepository,
                                              ISurgeProtectionProductRepository surgeProtectionProductRepository,
                                              IMvxNavigationService navigationService,
                                              IUserDialogs userDialogs,
                                              IAnalyticsService analyticsService,
                                              IProjectStructureTreeService projectStructureTreeService)
            : base(navigationService, userDialogs, analyticsService)
        {
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectStateService = projectStateService;
            _applianceRepository = applianceRepository;
            _productRepository = productRepository;
            _surgeProtectionRepository = surgeProtectionRepository;
            _surgeProtectionProductRepository = surgeProtectionProductRepository;
            _projectStructureTreeService = projectStructureTreeService;

            // The building unit node is read here, in the constructor, so the project state must
            // already hold a project when this view model is created.
            _constructionSiteType = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).ConstructionSiteType;

            // A node with no type set is shown and saved as a house, so exactly one of the two
            // building type rows always starts selected.
            if (_constructionSiteType == ConstructionSiteType.None)
                _constructionSiteType = ConstructionSiteType.House;
        }

        public override async Task Initialize()
        {
            await base.Initialize();

            // A board that already has a surge protection product reopens with its earlier
            // answers. A new board gets the defaults: overhead line, lightning protection present,
            // upstream device present, standard solution.
            var existSurgeProtectionProduct = _currentProjectService.CurrentBoard.SurgeProtectionProduct != null;

            if (!existSurgeProtectionProduct)
            {
                BoardWizardLogic.PowerLineType = PowerLineType.Overhead;
                BoardWizardLogic.IsLpsPresent = true;
                BoardWizardLogic.IsSpdPresent = true;
                BoardWizardLogic.IsEconomic = false;
            }
            else
            {
                var surgeProtection = _surgeProtectionRepository.FindById(_currentProjectService.CurrentBoard.SurgeProtectionProduct.IdSurgeProtection);
                var surgeProtectionProduct = _productRepository.FindById(_currentProjectService.CurrentBoard.SurgeProtectionProduct.IdProduct);
                // Any line type other than Underground, including an unset one, is shown as
                // Overhead.
                BoardWizardLogic.PowerLineType = surgeProtection.PowerLineType == PowerLineType.Underground ? PowerLineType.Underground : PowerLineType.Overhead;
                BoardWizardLogic.IsLpsPresent = surgeProtection.HasLightningProtectionSystem == true;
                BoardWizardLogic.IsSpdPresent = surgeProtection.HasSurgeProtectionUpstream == true;
                // The ?. and the comparison with false make the flag true only for a product found
                // with HasFuse exactly false. A missing product or an unset fuse value gives the
                // standard solution.
                BoardWizardLogic.IsEconomic = surgeProtectionProduct?.HasFuse == false;
            }

            InitializePage();
        }

        /// <summary>
        /// Builds the five question sections and the two result rows in a fixed order. The yes/no
        /// pairs take their selection from BoardWizardLogic, so Initialize must set the logic
        /// before this runs.
        /// </summary>
        private void InitializePage()
        {
            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardBuildingType
            });

            Items.Add(_constructionTypeHouse = new ConstructionSiteTypeItemViewModel(ConstructionSiteType.House));
            Items.Add(_constructionTypeFlat = new ConstructionSiteTypeItemViewModel(ConstructionSiteType.Flat));

            // Each building type row compares the current type with its own, so calling
            // UpdateSelected on both marks one row selected and clears the other.
            _constructionTypeHouse.UpdateSelected(_constructionSiteType);
            _constructionTypeFlat.UpdateSelected(_constructionSiteType);

            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardTypeOfLine
            });

            Items.Add(_lineOverhead = new PowerLineTypeItemViewModel(PowerLineType.Overhead));
            Items.Add(_lineUnderground = new PowerLineTypeItemViewModel(PowerLineType.Underground));

            _lineOverhead.UpdateSelected(BoardWizardLogic.PowerLineType);
            _lineUnderground.UpdateSelected(BoardWizardLogic.PowerLineType);

            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardLPS
            });

            Items.Add(_lpsYes = new LightningProtectionSystemItemViewModel
            {
                Label = AppResources.GlobalPresent,
                IsSelected = BoardWizardLogic.IsLpsPresent
            });

            Items.Add(_lpsNo = new LightningProtectionSystemItemViewModel
            {
                Label = AppResources.GlobalAbsent,
                IsSelected = !BoardWizardLogic.IsLpsPresent
            });

            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardSPDT1
            });

            Items.Add(_spdYes = new SurgeProtectionDeviceItemViewModel
            {
                Label = AppResources.GlobalPresent,
                IsSelected = BoardWizardLogic.IsSpdPresent
            });

            Items.Add(_spdNo = new SurgeProtectionDeviceItemViewModel
            {
                Label = AppResources.GlobalAbsent,
                IsSelected = !BoardWizardLogic.IsSpdPresent
            });

            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardSPDSolution
            });

            Items.Add(_spdSolutionEconomic = new SurgeProtectionDeviceSolutionItemViewModel
            {
                Label = AppResources.BoardWizardEconomic,
                IsSelected = BoardWizardLogic.IsEconomic
            });

            Items.Add(_spdSolutionStandard = new SurgeProtectionDeviceSolutionItemViewModel
            {
                Label = AppResources.BoardWizardStandard,
                IsSelected = !BoardWizardLogic.IsEconomic
            });

            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.BoardWizardSolution
            });

            Items.Add(_spdSolutionType = new GenericKeyValueCommandItemViewModel
            {
                KeyLabel = AppResources.BoardWizardSolutionType,
                IsArrowVisible = false
            });

            Items.Add(_spdSolutionResult = new GenericKeyValueCommandItemViewModel
            {
                KeyLabel = AppResources.BoardWizardSolutionResult,
                IsArrowVisible = false
            });

            // This runs last because it writes the result rows' labels and the economic row's
            // IsEnabled, which must already exist.
            UpdateSurgeProtectionDevice();
        }

        /// <summary>
        /// The first matching case wins, so an item that implements IGenericItemCommand only runs
        /// its command and never reaches the type-specific cases below.
        /// </summary>
        public void OnSelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            switch (selectedItem)
            {
                case IGenericItemCommand command:
                    command.Command?.Execute();

                    break;

                // Building type is not part of the surge protection query, so this case does not
                // call UpdateSurgeProtectionDevice. The value is written to the project only in
                // SaveChangesAsync.
                case ConstructionSiteTypeItemViewModel constructionType:
                    _constructionSiteType = constructionType.ConstructionSiteType;
                    _constructionTypeHouse.UpdateSelected(_constructionSiteType);
                    _constructionTypeFlat.UpdateSelected(_constructionSiteType);
                    break;

                case PowerLineTypeItemViewModel powerLine:
                    BoardWizardLogic.PowerLineType = powerLine.PowerLineType;
                    _lineOverhead.UpdateSelected(BoardWizardLogic.PowerLineType);
                    _lineUnderground.UpdateSelected(BoardWizardLogic.PowerLineType);
                    UpdateSurgeProtectionDevice();
                    break;

                case LightningProtectionSystemItemViewModel lightningProtectionSystem:
                    // The chosen flag is true only if the tapped row is the Present instance. Both
                    // rows are then set from that flag, so the pair never shows two selected rows.
                    BoardWizardLogic.IsLpsPresent = lightningProtectionSystem == _lpsYes;
                    _lpsYes.IsSelected = BoardWizardLogic.IsLpsPresent;
                    _lpsNo.IsSelected = !BoardWizardLogic.IsLpsPresent;
                    UpdateSurgeProtectionDevice();
                    break;

                case SurgeProtectionDeviceItemViewModel surgeProtectionDevice:
                    BoardWizardLogic.IsSpdPresent = surgeProtectionDevice == _spdYes;
                    _spdYes.IsSelected = BoardWizardLogic.IsSpdPresent;
                    _spdNo.IsSelected = !BoardWizardLogic.IsSpdPresent;
                    UpdateSurgeProtectionDevice();
                    break;

                case SurgeProtectionDeviceSolutionItemViewModel surgeProtectionDeviceSolution:
                    BoardWizardLogic.IsEconomic = surgeProtectionDeviceSolution == _spdSolutionEconomic;
                    _spdSolutionEconomic.IsSelected = BoardWizardLogic.IsEconomic;
                    _spdSolutionStandard.IsSelected = !BoardWizardLogic.IsEconomic;
                    UpdateSurgeProtectionDevice();
                    break;
            }
        }

        /// <summary>
        /// The building type is saved first, so it is kept even when the method returns early for
        /// lack of a surge protection product.
        /// </summary>
        public async Task SaveChangesAsync()
        {
            _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).ConstructionSiteType = _constructionSiteType;

            if (_surgeProtectionProduct == null)
            {
                Logger.AddLog("Installation configuration : No surge protection product found !", "", true);
                return;
            }

            // The product list repeats each product by its quantity, so this adds
            // _quantitySurgeProtectionDevice copies of the product found, all recorded as the
            // board's main surge protection devices.
            await _projectService.AddSurgeProtectionDevicesToFirstRailAsync(_currentProjectService.CurrentProjectModel, _surgeProtectionDevice, _quantitySurgeProtectionDevice);

            // The product link is stored on the board only after the devices are added. On a later
            // visit, Initialize reads this link to restore the answers.
            _currentProjectService.CurrentBoard.SurgeProtectionProduct = _surgeProtectionProduct;

            await FindVoltageIndicatorAsync(_currentProjectService.CurrentProjectModel);
        }

        /// <summary>
        /// Builds a query from the current answers and takes the first matching surge protection.
        /// It then picks products by fuse: the economic solution keeps only products with HasFuse
        /// false, and the standard solution keeps only those with HasFuse true. If that filter
        /// would leave nothing, the full list is kept instead.
        /// </summary>
        public void UpdateSurgeProtectionDevice()
        {
            var query = new SurgeProtection
            {
                HasLightningProtectionSystem = BoardWizardLogic.IsLpsPresent,
                HasSurgeProtectionUpstream = BoardWizardLogic.IsSpdPresent,
                PowerLineType = BoardWizardLogic.PowerLineType
            };

            // Any network type other than Monophase or Threephase leaves PowerNetworkType at its
            // default in the query.
            if (BoardWizardLogic.NetworkType == NetworkType.Monophase)
                query.PowerNetworkType = PowerNetworkType.Single;
            else if (BoardWizardLogic.NetworkType == NetworkType.Threephase)
                query.PowerNetworkType = PowerNetworkType.Three;

            var surgeProtections = _surgeProtectionRepository.FindEquivalentSurgeProtections(query);

            // No surge protection founded
            if (!surgeProtections.Any())
            {
                // When nothing matches, the labels and the stored product are cleared, so a later
                // save adds no devices.
                _surgeProtectionProduct = null;
                _spdSolutionType.ValueLabel = string.Empty;
                _spdSolutionResult.ValueLabel = string.Empty;
                return;
            }

            _surgeProtection = surgeProtections.FirstOrDefault();

            if (_surgeProtection == null)
            {
                Logger.AddLog("Installation configuration : No surge protection found !", "", true);
                return;
            }

            // Each product returned becomes one device, so the list length sets the quantity and
            // the reference label.
            var products = _surgeProtectionProductRepository.FindProducts(_surgeProtection.Id);

            if (products.Any())
            {
                // Example: products A (HasFuse false), B (true) and C (true). With economic
                // chosen, the list is reduced to A, so the quantity is 1 and the label reads "A".
                // With standard chosen, the list is B and C, so the quantity is 2 and the label
                // reads "B + C".
                var isEconomic = products.Any(product => product.HasFuse == false);
                var isStandard = products.Any(product => product.HasFuse == true);
                // The economic row is greyed out when no product without a fuse exists. That keeps
                // the user from picking a solution the lookup cannot satisfy.
                _spdSolutionEconomic.IsEnabled = isEconomic;

                if (BoardWizardLogic.IsEconomic)
                {
                    if (isEconomic)
                    {
                        products = products.Where(product => product.HasFuse == false).ToList();
                    }
                    else
                    {
                        // Economic was chosen but no such product exists, so the choice is
                        // switched to standard in both the logic and the rows. The list is not
                        // filtered here: with only B and C it stays B and C.
                        BoardWizardLogic.IsEconomic = false;
                        _spdSolutionEconomic.IsSelected = false;
                        _spdSolutionStandard.IsSelected = true;
                    }
                }
                else if (isStandard)
                {
                    products = products.Where(product => product.HasFuse == true).ToList();
                }

                // The list cannot be empty here. It held at least one product, and each filter
                // above runs only when a product passing it exists.
                _surgeProtectionDevice = products[0];

                _surgeProtectionProduct = _surgeProtectionProductRepository.FindSurgeProtectionProduct(_surgeProtection.Id, _surgeProtectionDevice.Id);

                // A product with no device type gives a null label rather than an empty one.
                _spdSolutionType.ValueLabel = _surgeProtectionDevice.SurgeProtectionDeviceType == null ? null : _surgeProtectionDevice.SurgeProtectionDeviceType.Value.ToText();

                _spdSolutionResult.ValueLabel = _surgeProtectionDevice.Reference;
                _quantitySurgeProtectionDevice = products.Count;

                // concatenate the different reference for each surge protection device
                for (int i = 1; i < _quantitySurgeProtectionDevice; i++)
                {
                    _spdSolutionResult.ValueLabel += " + " + products[i].Reference;
                }
            }
            else
            {
                // _surgeProtectionProduct is cleared here, so SaveChangesAsync adds no devices.
                _surgeProtectionProduct = null;
                _quantitySurgeProtectionDevice = 0;
                _surgeProtection = null;
                _surgeProtectionDevice = null;
                _spdSolutionType.ValueLabel = string.Empty;
                _spdSolutionResult.ValueLabel = string.Empty;
            }
        }

        /// <summary>
        /// Runs only when the wizard asked for a voltage indicator. It prefers a product whose lamp
        /// count matches the network and falls back to the first product of the appliance.
        /// </summary>
        private async Task FindVoltageIndicatorAsync(ProjectModel projectModel)
        {
            if (BoardWizardLogic.IsVoltageIndicatorPresent)
            {
                var appliance = _applianceRepository.FindFirstByType(ApplianceType.VoltageIndicator);

                if (appliance.Products.Any())
                {
                    var lampNumber = GetNumberVoltageIndicatorLamp(BoardWizardLogic.NetworkType);

                    // Example: a Threephase network asks for 3 lamps. If the appliance has only a
                    // 1-lamp product, the first product is used instead.
                    var product = appliance.Products.FirstOrDefault(productToFilter => productToFilter.NumberVoltageIndicatorLamp == lampNumber);
                    product = product ?? appliance.Products.FirstOrDefault();
                    // The product is set on the distribution board before it is added to the rail.
                    projectModel.DistributionBoard.VoltageIndicatorProduct = product;
                    await _projectService.AddVoltageIndicatorToFirstRailAsync(projectModel, product, appliance);
                }
            }
        }

        private int GetNumberVoltageIndicatorLamp(NetworkType networkType)
        {
            // Monophase gives 1 lamp. Threephase and every other network type give 3.
            return networkType == NetworkType.Monophase ? 1 : 3;
        }
    }
}
