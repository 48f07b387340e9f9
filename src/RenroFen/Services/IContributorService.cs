/*
 * Async contract for project contributors keyed by project Guid: lists those in or outside a
 * project, creates contributors from DTOs, attaches or removes them for one project or all
 * projects, and transfers project ownership to a user Guid.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using RenroFen.Models.MultiUser;

namespace RenroFen.Services
{
    public interface IContributorService
    {
        Task<IEnumerable<Contributor>> GetContributorsForProjectAsync(Guid projectGuid);

        Task<IEnumerable<Contributor>> GetContributorsNotInProjectAsync(Guid projectGuid);

        Task<IEnumerable<Contributor>> AddContributorsAsync(IEnumerable<ContributorDto> newContributors);

        Task AddContributorsToSingleProjectAsync(Guid projectGuid, IEnumerable<Contributor> newContributors);

        Task AddContributorsToAllProjectsAsync(IEnumerable<Contributor> newContributors);

        Task PostTransferOwnershipProjectAsync(Guid projectGuid, Guid userGuid);

        Task DeleteContributorFromSingleProjectAsync(Guid projectGuid, IEnumerable<Contributor> contributors);

        Task DeleteContributorFromAllProjectsAsync(IEnumerable<Contributor> contributors);
    }
}
