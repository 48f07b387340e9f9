/*
 * Fetches versioning data for a platform, application version and culture. It also keeps two
 * values, each with a getter and a setter: whether the obsolete-version screen was already shown,
 * and the application's ApplicationValidity.
 */
using Com.Braroren.VersioningLibrary;
using Com.Braroren.VersioningLibrary.DataTransfer;
using System.Threading.Tasks;

namespace RenroFen.Services
{
    public interface IVersionCheckService
    {
        Task<ApplicationVersioningResponse> GetApplicationVersioningResponse(string platform, string applicationVersion, string culture);

        bool GetVersionCheckObsoleteScreenWasShown();
        void SetVersionCheckObsoleteScreenWasShown(bool hasVersionCheckObsoleteScreenBeenShown);

        ApplicationValidity GetApplicationValidity();
        void SetApplicationValidity(ApplicationValidity applicationValidity);
    }
}
