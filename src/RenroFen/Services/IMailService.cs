/*
 * Declares two asynchronous emails built from a user profile, one with a project URL and one with
 * a contributor address and project name.
 */
using System.Threading.Tasks;
using DataLayer.Portable.Installation;

namespace RenroFen.Services
{
    public interface IMailService
    {
        Task SendTransactionalEmailAsync(IUserProfile userProfile, string projectURL);

        Task SendEmailToContributorAsync(IUserProfile userProfile, string contributorEmail, string projectName);
    }
}
