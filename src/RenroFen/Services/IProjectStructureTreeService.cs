/*
 * Reads a project's structure tree: room nodes, distribution board nodes, the building unit node,
 * and a shortcut to the first board node.
 */
using DataLayer.Portable.Installation;
using System.Collections.Generic;

namespace RenroFen.Services
{
    public interface IProjectStructureTreeService
    {
        IEnumerable<ProjectRoomNode> GetProjectRoomNodes(IProject project);
        IEnumerable<ProjectDistributionBoardNode> GetProjectDistributionBoardNodes(IProject project);
        ProjectBuildingUnitNode GetProjectBuildingUnitNode(IProject project);
        ProjectDistributionBoardNode GetFirstProjectDistributionBoardNode(IProject project);
    }
}
