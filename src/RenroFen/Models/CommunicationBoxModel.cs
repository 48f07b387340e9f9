/*
 * Models a communication box as a railed board whose rails are sized from the box's catalog
 * material and can be filled with the products its catalog composition says come pre-installed.
 * The constructor looks up that material for the current board node, InitializeAsync rebuilds one
 * empty rail per material row, and AddPreEquippedProductsAsync then places composition products
 * onto those rails. Rails are kept in two parallel lists, the model list Rails and the data list
 * RailedBoard.DistributionRails, and every add or clear touches both at the same index. While
 * products are placed, the shared current-project service is flagged as working on the
 * communication box and given the rail being filled.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using RenroFen.Extensions;
using RenroFen.Models.Factory;
using RenroFen.Services;

namespace RenroFen.Models
{
    public class CommunicationBoxModel : RailedBoardModelBase
    {
        private readonly IDistributionRailFactory _distributionRailFactory;
        private readonly IRailProductGroupFactory _railProductGroupFactory;
        private readonly IModelFactory<RailProductGroupModel, IRailProductGroup> _productGroupModelFactory;
        private readonly IModelFactory<DistributionRailModel, IDistributionRail>
            _distributionRailModelFactory;

        private readonly IAutomaticMarkingService _automaticMarkingService;
        private readonly IPositionCompositionRepository _positionCompositionRepository;
        private readonly ICompositionRepository _compositionRepository;
        private readonly ICurrentProjectService _currentProjectService;
        private readonly IProjectService _projectService;
        private readonly IProjectBoardNodeService _projectBoardNodeService;
        private readonly IProductRepository _productRepository;

        public CommunicationBoxModel(IRailedBoard communicationBox,
            IProductRepository productRepository,
            ICompositionRepository compositionRepository,
            ICurrentProjectService currentProjectService,
            IProjectService projectService,
            IProjectStateService projectStateService,
            IProjectBoardNodeService projectBoardNodeService,
            IDistributionRailFactory distributionRailFactory,
            IRailProductGroupFactory railProductGroupFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> productGroupModelFactory,
            IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
            IModelFactory<MaterialModel, IMaterial> materialModelFactory,
            IAutomaticMarkingService automaticMarkingService,
            IPositionCompositionRepository positionCompositionRepository) : base(communicationBox,
            distributionRailModelFactory)
        {
            _productRepository = productRepository;
            _distributionRailModelFactory = distributionRailModelFactory;
            _automaticMarkingService = automaticMarkingService;
            _positionCompositionRepository = positionCompositionRepository;
            _compositionRepository = compositionRepository;
            _currentProjectService = currentProjectService;
            _projectService = projectService;
            _projectBoardNodeService = projectBoardNodeService;
            _distributionRailFactory = distributionRailFactory;
            _railProductGroupFactory = railProductGroupFactory;
            _productGroupModelFactory = productGroupModelFactory;

            // The material comes from the project state's distribution board node; when none is
            // found Material stays null, and AddRail and AddPreEquippedProductsAsync both read
            // Material.Product, so it must be set first, for example through InitializeAsync.
            var communicationBoxMaterial = _projectBoardNodeService.GetCommunicationBoxMaterial(projectStateService.DistributionBoardNode);

            if (communicationBoxMaterial != null)
            {
                Material = materialModelFactory.CreateInstance(communicationBoxMaterial);
            }
        }

        public MaterialModel Material { get; set; }

        public override void AddRail(DistributionRailModel distributionRail, int insertionIndex = -1,
            bool isEnclosureUpdateNeeded = true)
        {
            // Each rail gets the module count of one row, by integer division: a 24-module box
            // with 2 rows gives 12 modules per rail, and 25 modules with 2 rows also gives 12.
            distributionRail.FitOrFillRailWithEmptyProducts(Material.Product.NumberModule / Material.Product.NumberRow);

            // The default index of -1, or any index at or past the current count, appends; with 2
            // rails, index 2 appends and index 1 inserts before the second rail.
            if (insertionIndex >= 0 && insertionIndex < RailedBoard.DistributionRails.Count)
            {
                ((IList<IDistributionRail>)RailedBoard.DistributionRails).Insert(insertionIndex, distributionRail.DistributionRail);
                Rails.Insert(insertionIndex, distributionRail);
            }
            else
            {
                ((IList<IDistributionRail>)RailedBoard.DistributionRails).Add(distributionRail.DistributionRail);
                Rails.Add(distributionRail);
            }
        }

        /// <summary>
        /// Empties the model and data rail lists together and drops the material, so the next
        /// InitializeAsync starts counting rails from zero.
        /// </summary>
        public void Reset()
        {
            Rails.Clear();
            ((IList<IDistributionRail>)RailedBoard.DistributionRails).Clear();
            Material = null;
        }

        public void InitializeAsync(MaterialModel communicationBoxMaterial)
        {
            Reset();
            Material = communicationBoxMaterial;
            // The material's row count decides how many rails are created, so a box with 3 rows
            // gets 3 rails.
            var numberOfRails = communicationBoxMaterial.Product.NumberRow;
            for (var i = 0; i < numberOfRails; i++)
            {
                var distributionRail = _distributionRailModelFactory.CreateInstance(_distributionRailFactory.CreateNew());
                // Order is one-based and taken from the data list before the rail is added, so
                // successive rails get 1, 2, 3.
                distributionRail.Order = RailedBoard.DistributionRails.Count + 1;
                AddRail(distributionRail);
            }
        }

        public async Task AddPreEquippedProductsAsync()
        {
            // Only products that are switchboards with the distribution-board composite type carry
            // pre-equipped contents; any other material leaves the rails untouched.
            if (Material.Product.ProductType != ProductType.Switchboard || Material.Product.CompositeProductType != CompositeProductType.DistributionBoard)
            {
                return;
            }

            var compositions = _compositionRepository.GetCompositionsForProduct(Material.IdProduct);
            if (compositions == null || !compositions.Any())
            {
                return;
            }

            var products = _productRepository.FindByIds(compositions.Select(c => c.IdProduct));
            // Enclosure products and products whose IdRepresentation is 0 are dropped, and their
            // compositions go with them in the next step.
            var validProducts = products.Where(product => !product.IsEnclosure && product.IdRepresentation != 0).ToList();
            var validProductIds = validProducts.Select(p => p.Id).ToList();

            // Compositions are placed in their catalog Order so products land on rails in a fixed
            // sequence.
            var validCompositions = compositions.Where(c => validProductIds.Contains(c.IdProduct)).OrderBy(c => c.Order).ToList();
            var positionCompositions = _positionCompositionRepository.GetPositionCompositionsForCompositions(validCompositions.Select(c => c.IdComposition));

            // The distinct Y values of all positions, highest first, map to rail indexes: Y values
            // 300, 100 and 200 become the list 300, 200, 100, so a position at Y 200 goes on rail
            // index 1.
            var yPositions = positionCompositions.GroupBy(positionComposition => positionComposition.Y)
                .Select(group => group.Key)
                .OrderByDescending(elem => elem).ToList();

            // The flag is raised for the whole placement loop and lowered after it.
            _currentProjectService.IsCommunicationBoxUsed = true;

            foreach (var composition in validCompositions)
            {
                var product = validProducts.FirstOrDefault(p => p.Id == composition.IdProduct);
                var compositionPositions = positionCompositions.Where(pc => pc.IdComposition == composition.IdComposition);

                // Each position of a composition yields its own rail product group, so a product
                // listed at two positions is created twice, in IndexComposition order.
                foreach (var positionComposition in compositionPositions.OrderBy(pc => pc.IndexComposition))
                {
                    var railProductGroup = await _railProductGroupFactory.CreateNewAsync(product);

                    var railProduct = _productGroupModelFactory.CreateInstance(railProductGroup);
                    railProduct.IsPreequipped = true;

                    // The Y always comes from positionCompositions, so the index is found;
                    // positions that map beyond the existing rails are skipped by the next check.
                    var y = yPositions.IndexOf(positionComposition.Y);
                    if (y < Rails.Count)
                    {
                        var currentRail = Rails[y];
                        // The shared current rail is set to the target rail before its position
                        // and marking text are computed.
                        _currentProjectService.CurrentRail = currentRail;
                        _projectService.CalculatePositionOnRail(railProduct, currentRail);
                        // Marking text is derived from the board node and the product's main
                        // behavior, and the returned sort and number are stored on the new product
                        // before it is added to the rail.
                        _automaticMarkingService.AutomaticMarkingText(
                            _currentProjectService.CurrentProjectModel.DistributionBoardNode, railProduct.Product.MainBehavior,
                            out string markingSort, out int markingNumber);
                        railProduct.MarkingNumber = markingNumber;
                        railProduct.MarkingSort = markingSort;
                        currentRail.AddRailProductGroup(_currentProjectService.CurrentProjectModel, railProduct, false);
                    }
                }
            }

            _currentProjectService.IsCommunicationBoxUsed = false;
        }
    }
}
