/*
 * Opens existing or new projects and one of their distribution board nodes, and prepares new
 * projects and board nodes with country-based defaults.
 */
using DataLayer.Portable.Installation;
using RenroFen.Models;
using System;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IProjectOpenService
    {
        bool CanOpenProjectAsync(IProject project);
        Task OpenProjectDistributionBoardNode(IProject project, ProjectDistributionBoardNode distributionBoardNode);
        /// <summary>
        /// replaceLastOnStack defaults to false and isUserInterfaceNotified to true, so a call
        /// passing only two arguments gets those values.
        /// </summary>
        Task OpenProjectAsync(IProject project, bool isNewProject, bool replaceLastOnStack = false, bool isUserInterfaceNotified = true);
        Task<Guid> OpenNewProjectAsync(string projectName = null);
        Task<Guid> CreateNewProject(string projectName);
        /// <summary>
        /// isBoardPreparationOnly defaults to false; this method is synchronous, while the per-node
        /// variant below is asynchronous.
        /// </summary>
        void PrepareNewProjectBasedOnCountry(ProjectModel projectModel, bool isBoardPreparationOnly = false);
        Task PrepareNewDistributionBoardNodeBasedOnCountryAsync(ProjectModel projectModel, ProjectDistributionBoardNode distributionBoardNode);
    }
}
