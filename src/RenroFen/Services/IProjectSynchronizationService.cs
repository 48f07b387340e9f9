using DataLayer.Portable.Installation;
using RenroFen.Results;
using RenroFen.Services.Implementation;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    /// <summary>
    /// Synchronizes projects with the cloud, all at once or one at a time.
    /// </summary>
    public interface IProjectSynchronizationService
    {
        /// <summary>
        /// Project headers from the last successful full synchronization.
        /// </summary>
        List<IProjectHeader> LastSuccessSynchronizationResult { get; }

        Task<ProjectSynchronizationResult> SynchronizeAllProjectsAsync();

        /// <summary>
        /// Compares the time since the last synchronization with the reminder period in minutes
        /// from the options.
        /// </summary>
        bool IsTimePeriodExceeded();

        /// <summary>
        /// Call this method to push the local headers to the cloud. Should be called once only for a project which will be
        /// synchronized for the first time. Call this method only if the project doesn't exist yet in the cloud.
        /// </summary>
        /// <exception cref="ArgumentNullException"><paramref name="localProjectHeader"/> was <c>null</c>.</exception>
        Task FirstTimeUploadProjectInCloudAsync(IProjectHeader localProjectHeader);

        /// <summary>
        /// Compares the local header with the cloud header. isAlertDispalyingAllowed allows alerts
        /// to the user, so it should be false for background runs.
        /// </summary>
        Task<SingleProjectSynchronizationResult> SynchronizeSingleProjectAsync(IProjectHeader headerLocal, IProjectHeader headerFromCloud, IProject localProject, bool isAlertDispalyingAllowed);

        /// <summary>
        /// Marks the project as conflicting and returns the updated header, which should replace
        /// the caller's copy.
        /// </summary>
        Task<IProjectHeader> SetProjectInConflictAsync(IProjectHeader headerLocal, IProject localProject);

        Task ClearConflictStateAsync(IProjectHeader headerLocal, IProject localProject);

        /// <summary>
        /// Pull overwrites the local copy from the cloud, and push sends the local copy up. Choose
        /// the direction with care once a conflict exists.
        /// </summary>
        Task PullProjectFromCloudAsync(IProjectHeader headerLocal, IProject localProject);

        /// <summary>
        /// Returns the header after the push; keep it instead of the old one.
        /// </summary>
        Task<IProjectHeader> PushProjectToCloudAsync(IProjectHeader headerLocal, IProject localProject);

        /// <summary>
        /// Sets the UI notification status.
        /// </summary>
        /// <param name="isEnabled">If set to <c>true</c> the UI notifications are enabled. Otherwise, set to <c>false</c>.</param>
        void SetUINotification(bool isEnabled);

        /// <summary>
        /// Get the whole project from the cloud.
        /// Returns null if the project is not in the cloud.
        /// </summary>
        /// <param name="guid">The project guid.</param>
        /// <returns>The project or null if it doesn't exist on the cloud.</returns>
        Task<IProject> GetProjectFromCloudAsync(Guid guid);

        /// <summary>
        /// Get the header from cloud.
        /// Returns null if the header is not on the cloud.
        /// </summary>
        /// <param name="guid">The header guid.</param>
        /// <returns>The header or null if it doesn't exist on the cloud.</returns>
        Task<IProjectHeader> GetProjectHeaderFromCloudAsync(Guid guid);

        /// <summary>
        /// Gets the header list of the cloud.
        /// </summary>
        /// <returns>The header list of the cloud.</returns>
        Task<IEnumerable<IProjectHeader>> GetHeaderListFromCloudAsync();

        /// <summary>
        /// Delete the project from the cloud and all its allocated storage.
        /// </summary>
        /// <param name="projectGuid">The project guid.</param>
        /// <returns>True if succeed.</returns>
        Task<bool> DeleteFromCloudAsync(Guid projectGuid);
    }
}
