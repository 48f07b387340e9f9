/*
 * Holds the open project and selected board node; the node can be cleared without closing the
 * project.
 */
using DataLayer.Portable.Installation;

namespace RenroFen.Services
{
    public interface IProjectStateService
    {
        IProject Project { get; }
        ProjectDistributionBoardNode DistributionBoardNode { get; }

        void OpenProject(IProject project);
        void SetProjectDistributionBoardNode(ProjectDistributionBoardNode distributionBoardNode);
        void ClearProjectDistributionBoardNode();
        void CloseProject();
    }
}
