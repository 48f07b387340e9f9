/*
 * Answers questions about one distribution-board node of a project by combining the node's data
 * with market rules and product repository lookups. It finds key parts: communication box, main
 * surge protection device, main switch, vision cabinet and consumer unit. It decides whether the
 * user has actually built a board and counts rails and user products. It also runs the real-time
 * and delayed validator sets. The constructor builds both validators through the factory, and
 * later calls reuse them, clearing their state before each validation run.
 */
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using DataLayer.Portable.Installation;
using FluentValidation.Results;
using RenroFen.Extensions;
using RenroFen.Utils;
using RenroFen.ViewModels.Validators;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RenroFen.Services.Implementation.Projects.Structure
{
    public class ProjectBoardNodeService : IProjectBoardNodeService
    {
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectValidatorFactory _projectValidatorFactory;

        private readonly IProductRepository _productRepository;
        private readonly IVisionCabinetProductRepository _visionCabinetProductRepository;
        private readonly IConsumerUnitProductRepository _consumerUnitProductRepository;
        private readonly ISurgeProtectionProductRepository _surgeProtectionProductRepository;

        /// <summary>
        /// Both validators are made by CreateValidators and can be rebuilt by calling it again;
        /// they hold state between calls, which is why the validation methods clean them first.
        /// </summary>
        private IProjectBaseDelayedValidator _projectBaseDelayedValidator;
        private IProjectBaseRealTimeValidator _projectBaseRealTimeValidator;

        public ProjectBoardNodeService(
            IMarketFeatureService marketFeatureService,
            IProjectValidatorFactory projectValidatorFactory,

            IProductRepository productRepository,
            IVisionCabinetProductRepository visionCabinetProductRepository,
            IConsumerUnitProductRepository consumerUnitProductRepository,
            ISurgeProtectionProductRepository surgeProtectionProductRepository)
        {
            _marketFeatureService = marketFeatureService;
            _projectValidatorFactory = projectValidatorFactory;

            _productRepository = productRepository;
            _visionCabinetProductRepository = visionCabinetProductRepository;
            _consumerUnitProductRepository = consumerUnitProductRepository;
            _surgeProtectionProductRepository = surgeProtectionProductRepository;

            CreateValidators();
        }

        public void CreateValidators()
        {
            _projectBaseRealTimeValidator = _projectValidatorFactory.CreateProjectRealTimeValidatorInstance();
            _projectBaseDelayedValidator = _projectValidatorFactory.CreateProjectDelayedValidatorInstance();
        }

        /// <summary>
        /// Returns the first material whose catalog product is a communication box. It returns null
        /// when the node or its materials are missing, or when no material matches.
        /// </summary>
        public IMaterial GetCommunicationBoxMaterial(ProjectDistributionBoardNode distributionBoardNode)
        {
            if(distributionBoardNode?.Materials == null)
                return null;

            foreach(var material in distributionBoardNode.Materials)
            {
                var product = _productRepository.FindById(material.IdProduct);
                if(product?.IsCommunicationBox == true)
                {
                    return material;
                }
            }
            return null;
        }

        /// <summary>
        /// Polish wizard settings, when present, drive the device search. Without them the defaults
        /// are an underground line, lightning protection, a T1 device in front, and no preference
        /// for the economic option.
        /// </summary>
        public ISurgeProtectionProduct GetMainSurgeProtectionDevice(ProjectDistributionBoardNode distributionBoardNode)
        {
            PowerNetworkType powerNetworkType = GetPowerNetworkType(distributionBoardNode);
            PolishBoardWizardSettings wizardSettings = distributionBoardNode?.DistributionBoard?.WizardSettings?.PolishSettings;

            if(wizardSettings != null)
            {
                return _surgeProtectionProductRepository.FindSurgeProtectionProduct(powerNetworkType,
                    wizardSettings.PowerLineType,
                    wizardSettings.HasLightningProtectionSystem,
                    wizardSettings.HasT1BeforeSurgeProtectionDevice,
                    wizardSettings.IsEconomicSolutionPreferred);
            }

            return _surgeProtectionProductRepository.FindSurgeProtectionProduct(powerNetworkType, PowerLineType.Underground, true, true, false);
        }

        /// <summary>
        /// The node, its board and its power source must all be non-null, because they are read
        /// without checks.
        /// </summary>
        public IProduct GetMainSwitch(ProjectDistributionBoardNode distributionBoardNode)
        {
            PowerNetworkType powerNetwork = distributionBoardNode.DistributionBoard.PowerSource.PowerNetworkType;
            // The nominal current is cast to int to get the caliber passed to the repository.
            int caliber = (int)distributionBoardNode.DistributionBoard.PowerSource.NominalCurrent;
            bool isSwedishMarket = _marketFeatureService.IsSwedishMarket;

            int numberOfPoles = powerNetwork.NumberOfProtectedPolesInMainIncomingDevice(isSwedishMarket);
            // The Swedish market uses a main switch as the main incoming device; all other markets
            // use a circuit breaker, and the pole count is also chosen per market.
            MainIncomingDeviceType deviceType = isSwedishMarket ? MainIncomingDeviceType.Main_switch : MainIncomingDeviceType.Circuit_breaker;

            return _productRepository.GetMainIncomingDeviceWithCaliber(numberOfPoles, deviceType, caliber);
        }

        /// <summary>
        /// Falls back to the market's default network type when the node, board or power source is
        /// missing, or when the type is NotSet.
        /// </summary>
        public PowerNetworkType GetPowerNetworkType(ProjectDistributionBoardNode distributionBoardNode)
        {
            if(distributionBoardNode?.DistributionBoard?.PowerSource == null ||
                (distributionBoardNode.DistributionBoard.PowerSource != null && distributionBoardNode.DistributionBoard.PowerSource.PowerNetworkType == PowerNetworkType.NotSet))
            {
                return _marketFeatureService.DefaultPowerNetworkType;
            }
            return distributionBoardNode.DistributionBoard.PowerSource.PowerNetworkType;
        }

        /// <summary>
        /// Returns null when no vision cabinet product id is set; otherwise the result is whatever
        /// the repository finds for that id.
        /// </summary>
        public IVisionCabinetProduct GetVisionProduct(ProjectDistributionBoardNode distributionBoardNode)
        {
            return distributionBoardNode.IdProductForVisionCabinet.HasValue
                ? _visionCabinetProductRepository.FindByIdProduct(distributionBoardNode.IdProductForVisionCabinet.Value)
                : null;
        }

        public IConsumerUnitProduct GetConsumerUnitProduct(ProjectDistributionBoardNode distributionBoardNode)
        {
            return distributionBoardNode.IdProductForConsumerUnit.HasValue
                ? _consumerUnitProductRepository.FindByIdProduct(distributionBoardNode.IdProductForConsumerUnit.Value)
                : null;
        }

        /// <summary>
        /// A node counts as a vision board only because its vision cabinet product id is set; the
        /// repository is not consulted.
        /// </summary>
        public bool CheckIsVisionBoard(ProjectDistributionBoardNode distributionBoardNode)
        {
            if(distributionBoardNode == null)
                return false;

            return distributionBoardNode.IdProductForVisionCabinet.HasValue;
        }

        public bool CheckIsConsumerUnit(ProjectDistributionBoardNode distributionBoardNode)
        {
            if(distributionBoardNode == null)
                return false;

            return distributionBoardNode.IdProductForConsumerUnit.HasValue;
        }

        /// <summary>
        /// Decides whether the user has added real content to the board. A meter board
        /// configuration, or a UK board with no rails, means false. A communication box means true.
        /// After that the rules differ per market: Polish boards are checked after the rail loop,
        /// Swedish boards ignore the main switch, and other markets need any non-empty group.
        /// </summary>
        public bool CheckIsDistributionBoardCreated(ProjectDistributionBoardNode distributionBoardNode)
        {
            if(distributionBoardNode == null || distributionBoardNode.MeterBoardConfiguration != null || (_marketFeatureService.IsUnitedKingdomMarket && !distributionBoardNode.DistributionBoard.DistributionRails.Any()))
                return false;


            // Each material's product is looked up by id and must exist, because
            // IsCommunicationBox is read without a null check.
            if(distributionBoardNode.Materials.Any(material => _productRepository.FindById(material.IdProduct).IsCommunicationBox))
                return true;

            var distributionRails = distributionBoardNode.DistributionBoard.DistributionRails;

            var nodeProducts = new List<IProduct>();
            var voltageIndicatorProducts = new List<IProduct>();
            for(int i = 0; i < distributionRails.Count; i++)
            {
                var distributionRail = distributionRails[i];

                // For Polish boards the loop only gathers products; the decision is made after all
                // rails are seen.
                if(_marketFeatureService.IsPolishMarket)
                {
                    //Fetch all existing products in project
                    nodeProducts.AddRange(
                        distributionRail.RailProductsGroups
                            .Where(rpg => !rpg.IsEmptyProduct())
                            .Select(rpg => rpg.GetProduct())
                    );

                    //Fetch all existing voltage indicators in project
                    voltageIndicatorProducts.AddRange(
                            distributionRail.RailProductsGroups
                            .Where(rpg => rpg.GetProduct() != null && rpg.Appliance != null && rpg.Appliance.IsVoltageIndicator)
                            .Select(rpg => rpg.GetProduct()).ToList()
                    );
                }
                else if(_marketFeatureService.IsSwedishMarket)
                {
                    var userSelectedRailGroups = distributionRail.RailProductsGroups.Where(rpg => !rpg.IsEmptyProduct()).ToList();

                    // A rail's groups may include the main incoming device once. The device is
                    // matched on the first rail product's id, and when no device is set the id is
                    // compared with -1.
                    int numberOfMainSwitch = userSelectedRailGroups.Any(rpg => rpg.RailProducts.FirstOrDefault().IdProduct == (distributionBoardNode.DistributionBoard.MainIncomingDevice?.Id ?? -1)) ? 1 : 0;

                    // For example, a rail holding the main switch plus one other product gives a
                    // count of 2 against 1, so the board counts as created.
                    if(userSelectedRailGroups.Count > numberOfMainSwitch)
                    {
                        return true;
                    }
                }
                else
                {
                    if(distributionRail.RailProductsGroups.Any(rpg => !rpg.IsEmptyProduct()))
                    {
                        return true;
                    }
                }
            }

            // The Polish board counts as created when it holds any product besides the main
            // switch, surge protection devices and voltage indicators. It also counts as created
            // when there is more than one main switch, more surge devices than the configured
            // quantity, or more than one voltage indicator. For example, a main switch and two
            // surge devices with a quantity of 2 give 1 + 2 + 0 = 3 against a count of 3, so the
            // result is not created; with a quantity of 1 the result is created.
            if(_marketFeatureService.IsPolishMarket && nodeProducts.Count > 0)
            {
                var surgeProtectionProduct = distributionBoardNode.DistributionBoard.SurgeProtectionProduct;

                int numberOfMainSwitch = nodeProducts.Count(product => product.Id == (distributionBoardNode.DistributionBoard.MainIncomingDevice?.Id ?? -1));
                int numberOfSurgeProtectionDevices = nodeProducts.Count(product => product.Id == (surgeProtectionProduct?.IdProduct ?? -1));
                int numberOfVisionCabinetsVoltageMonitors = voltageIndicatorProducts.Count();

                // When no surge protection product is set, the lifted comparison with a null
                // quantity is false, so that condition never triggers.
                if((nodeProducts.Count != (numberOfMainSwitch + numberOfSurgeProtectionDevices + numberOfVisionCabinetsVoltageMonitors)) || (numberOfMainSwitch > 1)
                    || (numberOfSurgeProtectionDevices > surgeProtectionProduct?.Quantity)
                    || (numberOfVisionCabinetsVoltageMonitors > 1))
                {
                    return true;
                }
            }

            // On the Netherlands market a chosen vision cabinet alone is enough for the board to
            // count as created.
            if(_marketFeatureService.IsNetherlandsMarket && CheckIsVisionBoard(distributionBoardNode))
            {
                return true;
            }

            return false;
        }

        public bool CheckIsMeterBoardConfigurationCreated(ProjectDistributionBoardNode distributionBoardNode)
        {
            if(distributionBoardNode == null)
            {
                return false;
            }

            return distributionBoardNode.MeterBoardConfiguration != null;
        }

        /// <summary>
        /// The node must be non-null, and GetRails must return a list, because Count is read
        /// directly.
        /// </summary>
        public int CountRails(ProjectDistributionBoardNode distributionBoardNode)
        {
            return distributionBoardNode.GetRails().Count;
        }

        /// <summary>
        /// Vision boards and boards without rails report 0. For example, groups holding a product,
        /// an empty slot and a preequipped product count 1 on the UK market and 2 elsewhere.
        /// </summary>
        public int CountUserProducts(ProjectDistributionBoardNode distributionBoardNode)
        {
            var rails = distributionBoardNode.GetRails();
            if(rails == null || rails.Count == 0 || CheckIsVisionBoard(distributionBoardNode))
                return 0;


            Func<List<IRailProductGroup>, int> countUserProduct;

            if(_marketFeatureService.IsUnitedKingdomMarket)
            {
                countUserProduct = railProducts => railProducts.Count(rpgm => !rpgm.IsEmptyProduct() && !rpgm.IsPreequipped);
            }
            else
            {
                countUserProduct = railProducts => railProducts.Count(rpgm => !rpgm.IsEmptyProduct());
            }
            return rails.Sum(rail => countUserProduct(rail.RailProductsGroups));
        }

        /// <summary>
        /// The check is delegated to the delayed validator's enclosure space reserve rule, so that
        /// validator must exist.
        /// </summary>
        public bool HasMinimumSpaceReserve(ProjectDistributionBoardNode distributionBoardNode)
        {
            return _projectBaseDelayedValidator.MinimumEnclosureSpaceReserveValidator.CheckMinimumSpaceReserve(distributionBoardNode);
        }

        /// <summary>
        /// The norm name comes from the delayed validator's norm rule. It is null when the
        /// validator or the rule is missing.
        /// </summary>
        public string GetNormName(ProjectDistributionBoardNode distributionBoardNode)
        {
            return _projectBaseDelayedValidator?.NormNameRule?.ExpectedValue;
        }

        /// <summary>
        /// Validation runs only for a non-null node on a market with distribution boards; otherwise
        /// an empty result with no errors is returned.
        /// </summary>
        public ValidationResult ValidateRealTimeRules(ProjectDistributionBoardNode distributionBoardNode)
        {
            if(distributionBoardNode != null && _marketFeatureService.HasDistributionBoard)
            {
                // Clearing first stops results from an earlier run being mixed into this one.
                _projectBaseRealTimeValidator.CleanValidator();
                return _projectBaseRealTimeValidator.Validate(distributionBoardNode);
            }
            return new ValidationResult();

        }

        public ValidationResult ValidateDelayedRules(ProjectDistributionBoardNode distributionBoardNode)
        {
            // The delayed validator is cleaned even when validation is then skipped.
            _projectBaseDelayedValidator?.CleanValidator();

            if(distributionBoardNode != null && _marketFeatureService.HasDistributionBoard)
            {
                // The delayed errors are copied into an ExtendedValidationResult so callers
                // receive that type in both branches.
                return new ExtendedValidationResult(_projectBaseDelayedValidator.Validate(distributionBoardNode).Errors);
            }
            return new ExtendedValidationResult();
        }
    }
}
