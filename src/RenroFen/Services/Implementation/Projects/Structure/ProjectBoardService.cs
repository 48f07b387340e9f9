/*
 * Builds, adds, lists and removes distribution-board nodes in a project's structure tree. New
 * boards are attached under the project's building-unit node. Board lookups are delegated to the
 * tree service. CreateBoard only builds a node; it becomes part of the project when it is passed
 * to AddBoard. Whether the market has the distribution board feature decides if a new board gets a
 * numbered name and a default enclosure or a fixed summary name and no materials.
 */
namespace RenroFen.Services.Implementation.Projects.Structure
{
    using System.Collections.Generic;
    using DataLayer.Portable.Installation;
    using DataLayer.Storage.Installation;
    using Message.Portable.Resources;

    public class ProjectBoardService : IProjectBoardService
    {
        private readonly IProjectStructureTreeService _projectStructureTreeService;
        private readonly IEnclosureService _enclosureService;
        private readonly IMarketFeatureService _marketFeatureService;

        public ProjectBoardService(
            IProjectStructureTreeService projectStructureTreeService,
            IEnclosureService enclosureService,
            IMarketFeatureService marketFeatureService)
        {
            _projectStructureTreeService = projectStructureTreeService;
            _enclosureService = enclosureService;
            _marketFeatureService = marketFeatureService;
        }

        public IEnumerable<ProjectDistributionBoardNode> GetBoards(IProject project)
        {
            return _projectStructureTreeService.GetProjectDistributionBoardNodes(project);
        }

        public void AddBoard(IProject project, ProjectDistributionBoardNode distributionBoardNode)
        {
            // The building unit node is fetched before the null check, so it is looked up even
            // when the board argument is null.
            var buildingUnitNode =  _projectStructureTreeService.GetProjectBuildingUnitNode(project);
            if (distributionBoardNode != null)
            {
                // Nodes that carry a MeterBoardConfiguration go to the front of the building
                // unit's children, and the name counter is left alone.
                if (distributionBoardNode.MeterBoardConfiguration != null)
                {
                    //has been created by the electric configurator, no need to increment distBoardname counter...
                    buildingUnitNode.Children.Insert(0, distributionBoardNode);
                }
                else
                {
                    // The counter grows only here. CreateBoard reads it without changing it, so
                    // creating two boards without adding the first one gives both the same number.
                    project.ProjectRootNode.BoardNameCounter++;
                    buildingUnitNode.Children.Add(distributionBoardNode);
                }
            }
        }

        public void RemoveBoard(IProject project, ProjectDistributionBoardNode distributionBoardNode)
        {
            var buildingUnitNode =  _projectStructureTreeService.GetProjectBuildingUnitNode(project);
            // A null board is ignored. A board that is not a child of the building unit is simply
            // not found there.
            if (distributionBoardNode != null)
            {
                buildingUnitNode.Children.Remove(distributionBoardNode);
            }
        }

        public ProjectDistributionBoardNode CreateBoard(IProject project)
        {
            if (_marketFeatureService.HasDistributionBoard)
            {
                // A null root node counts as 0. If BoardNameCounter is 2, the new board is named
                // with 3, and adding it through AddBoard raises the counter to 3.
                var distributionBoardCount = project.ProjectRootNode?.BoardNameCounter ?? 0;
                distributionBoardCount++;

                var distributionBoard = new DistributionBoard()
                {
                    Name = string.Format(AppResources.DistributionBoardName, distributionBoardCount),
                    DistributionRails = new List<IDistributionRail>()
                    {
                        new DistributionRail()
                        {
                            // Each new board starts with one empty rail at order 1, with its own
                            // Guid.
                            Order = 1,
                            Guid = System.Guid.NewGuid(),
                            RailProductsGroups = new List<IRailProductGroup>()
                        }
                    }
                };

                var newMaterials = new List<IMaterial>
                {
                    new Material
                    {
                        // A single material line: quantity one of the market's default enclosure,
                        // with material id 1 and no accessories.
                        Accessories = new List<IAccessory>(),
                        IdMaterial = 1,
                        IdProduct = _enclosureService.DefaultEnclosure.Id,
                        Quantity = decimal.One
                    }
                };

                return new ProjectDistributionBoardNode
                {
                    DistributionBoard = distributionBoard,
                    Materials = newMaterials
                };
            }
            else
            {
                // Without the distribution board feature the name is fixed, the counter is
                // ignored, and the board has no materials.
                var distributionBoard = new DistributionBoard()
                {
                    Name = AppResources.DistributionBoardSummaryScreenYourBoard,
                    DistributionRails = new List<IDistributionRail>()
                    {
                        new DistributionRail()
                        {
                            Order = 1,
                            Guid = System.Guid.NewGuid(),
                            RailProductsGroups = new List<IRailProductGroup>()
                        }
                    }
                };

                var newMaterials = new List<IMaterial>();

                return new ProjectDistributionBoardNode
                {
                    DistributionBoard = distributionBoard,
                    Materials = newMaterials
                };
            }
        }
    }
}
