/*
 * Lists, adds, removes and creates distribution board nodes, each call taking the IProject
 * explicitly rather than relying on a current project.
 */
using DataLayer.Portable.Installation;
using System.Collections.Generic;

namespace RenroFen.Services
{
    public interface IProjectBoardService
    {
        IEnumerable<ProjectDistributionBoardNode> GetBoards(IProject project);
        void AddBoard(IProject project, ProjectDistributionBoardNode distributionBoardNode);
        void RemoveBoard(IProject project, ProjectDistributionBoardNode distributionBoardNode);
        ProjectDistributionBoardNode CreateBoard(IProject project);
    }
}
