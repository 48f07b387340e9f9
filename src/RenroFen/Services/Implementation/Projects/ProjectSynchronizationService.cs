/*
 * Keeps projects in the local database in step with their cloud copies and reports which headers
 * the project list should show. SynchronizeAllProjectsAsync loads local headers, fetches the cloud
 * header list and hands each pair to SynchronizeSingleProjectAsync. That method chooses pull,
 * push, conflict, first upload or local deletion by comparing modification dates and CloudVersion
 * values. HTTP work goes through _apiService.MakeApiCallAsync with the shared _jsonSettingsCloud,
 * and the service's status events drive a loading dialog unless SetUINotification(false) was
 * called. Results are written to the project and header repositories, and CloudStatus on projects
 * and headers records the outcome of each step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Helpers;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Infrastructure;
using DataLayer.Storage.Serialization;
using MvvmCross;
using Newtonsoft.Json;
using RenroFen.Results;
using Message.Portable.Resources;
using Omu.ValueInjecter;
using Xamarin.Essentials;
using InstallationModel = DataLayer.Storage.Installation;

namespace RenroFen.Services.Implementation.Projects
{
    public class ProjectSynchronizationService : IProjectSynchronizationService
    {
        /// <summary>
        /// Content type of the JSON bodies sent with the POST and PUT requests below.
        /// </summary>
        private const string ConstantMediaType = "application/json";
        private readonly IApiService _apiService;
        private readonly IOpenIdService _openIdService;
        private readonly IApiUriFactory _apiUriFactory;
        private readonly JsonSerializerSettings _jsonSettingsCloud;
        private readonly IParameterRepository _parameterRepository;
        private readonly IProjectRepository _projectRepository;
        private readonly IOptionService _optionService;
        private readonly IOptionRepository _optionRepository;
        private readonly IUserDialogs _userDialogs;
        private readonly IProjectHeaderRepository _projectHeaderRepository;
        private readonly ILogger _logger;
        private readonly IProjectPicturesService _projectPicturesService;
        private readonly IInventoryPicturesService _inventoryPicturesService;
        /// <summary>
        /// Dialog opened on an ApiCallStarted event and hidden and disposed on a later ApiCallEnded
        /// event; null until the first call.
        /// </summary>
        private IProgressDialog _apiServiceLoading;

        /// <summary>
        /// Set at the start of each SynchronizeAllProjectsAsync call, before the authentication
        /// check, and read by IsTimePeriodExceeded; DateTime.MinValue until the first run.
        /// </summary>
        private DateTime _lastSynchronizationTimestamp;
        /// <summary>
        /// Stored inverted from SetUINotification's argument, so the default false means dialogs
        /// are shown.
        /// </summary>
        private bool _disableUINotification;

        public ProjectSynchronizationService(
            IApiUriFactory apiUriFactory,
            IParameterRepository parameterRepository,
            IProjectRepository projectRepository,
            IOptionService optionService,
            IUserDialogs userDialogs,
            IOptionRepository optionRepository,
            IProjectHeaderRepository projectHeaderRepository,
            IApiService apiService,
            IOpenIdService openIdService,
            ILogger logger,
            IProjectPicturesService projectPicturesService,
            IInventoryPicturesService inventoryPicturesService)
        {
            _apiUriFactory = apiUriFactory;
            _parameterRepository = parameterRepository;
            _projectRepository = projectRepository;
            _optionService = optionService;
            _userDialogs = userDialogs;
            _optionRepository = optionRepository;
            _projectHeaderRepository = projectHeaderRepository;

            _apiService = apiService;
            // Each status event raised by the shared api service reaches this handler, which opens
            // and closes the loading dialog; SetUINotification controls whether it reacts.
            _apiService.ApiServiceStatusChanged += ApiService_ApiServiceStatusChanged;
            _openIdService = openIdService;
            _logger = logger;
            _inventoryPicturesService = inventoryPicturesService;

            // One settings instance both serializes uploads and deserializes downloads, so the
            // contract resolver and converter shape the JSON the same way in both directions.
            _jsonSettingsCloud = JsonSerializerSettingsFactory.Create(CloudProjectContractResolver.Instance, ProjectJsonConverter.Instance);

            _projectPicturesService = projectPicturesService;
        }

        /// <summary>
        /// Holds the header list of the last SynchronizeAllProjectsAsync run that passed the
        /// authentication and connectivity checks, including runs whose try block failed and fell
        /// back to CannotBeSynchronized copies; early returns leave it unchanged.
        /// </summary>
        public List<IProjectHeader> LastSuccessSynchronizationResult { get; private set; }

        /// <summary>
        /// SYNCHRONIZES ALL PROJECTS - MAIN SYNCHRONIZATION METHOD
        /// </summary>
        /// <returns></returns>
        public async Task<ProjectSynchronizationResult> SynchronizeAllProjectsAsync()
        {
            var result = new ProjectSynchronizationResult();
            var projectHeadersLocal = await _projectHeaderRepository.GetAllProjectHeadersAsync(_optionService.DataCultureInfo);
            // Cleared once a single-project sync returns Deleted, so the "access lost" alert
            // appears at most once per run even when several projects are removed.
            bool isAlertDisplayingAllowed = true;

            _lastSynchronizationTimestamp = DateTime.Now;

            // Without sign-in no request is made: local headers are marked SaveOnlyInLocal in
            // place and returned.
            if (!_openIdService.IsAuthenticated)
            {
                result.ProjectHeaders = GetUnauthorizedProjects(projectHeadersLocal);

                return result;
            }

            // In automatic mode without internet, copies of the local headers marked
            // CannotBeSynchronized are returned; in manual mode the run goes on and tries the
            // network.
            if (_optionService.SynchronisationPreference == SynchronisationPreference.Automatic
                && Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                result.ProjectHeaders = await GetUnResolvableProjectsAsync(projectHeadersLocal);

                return result;
            }

            try
            {
                result.ProjectHeaders = new List<IProjectHeader>();
                _apiService.StartBatchCalls();
                // Null here means the header request failed; the failure is logged inside that
                // method and reported below as HasNetworkError.
                var projectHeadersFromCloud = await GetHeaderListFromCloudAsync();

                // Every local header is listed. In automatic mode, those missing from the cloud
                // list, as judged by ProjectHeaderComparer, are synced with a null cloud header,
                // which uploads owned projects for the first time and deletes the others.
                foreach (var headerLocal in projectHeadersLocal)
                {
                    result.ProjectHeaders.Add(headerLocal);
                    if (_optionService.SynchronisationPreference == SynchronisationPreference.Automatic
                        && projectHeadersFromCloud != null
                        && !projectHeadersFromCloud.Contains(headerLocal, ProjectHeaderComparer.Instance))
                    {
                        var syncRes = await SynchronizeSingleProjectAsync(
                            headerLocal,
                            null,
                            null,
                            isAlertDisplayingAllowed);

                        // Once any call returns Deleted the flag stays false for the rest of the
                        // run.
                        isAlertDisplayingAllowed &= syncRes != SingleProjectSynchronizationResult.Deleted;
                    }
                }

                if (projectHeadersFromCloud != null)
                {
                    foreach (var headerFromCloud in projectHeadersFromCloud)
                    {
                        var localProjectHeader = await _projectHeaderRepository.FindProjectHeaderByGuidAsync(headerFromCloud.Guid);

                        // In automatic mode each cloud header goes through the full decision,
                        // which flags a header with no local match as SaveOnlyInCloud. In manual
                        // mode only the missing local copies are flagged, and nothing is pulled or
                        // pushed.
                        if (_optionService.SynchronisationPreference == SynchronisationPreference.Automatic)
                        {
                            var syncRes = await SynchronizeSingleProjectAsync(
                                localProjectHeader,
                                headerFromCloud,
                                null,
                                isAlertDisplayingAllowed);

                            isAlertDisplayingAllowed &= syncRes != SingleProjectSynchronizationResult.Deleted;
                        }
                        else if (localProjectHeader == null)
                        {
                            headerFromCloud.CloudStatus = CloudStatusType.SaveOnlyInCloud;
                        }

                        // Only cloud-only projects are appended, because those with a local copy
                        // were already added from the local list.
                        if (headerFromCloud.CloudStatus == CloudStatusType.SaveOnlyInCloud)
                        {
                            result.ProjectHeaders.Add(headerFromCloud);
                        }
                    }
                }
                else
                {
                    // The local headers stay in the result unchanged; only the flag tells the
                    // caller the cloud list could not be read.
                    result.HasNetworkError = true;
                }
            }
            catch (Exception ex)
            {
                // An exception thrown during the loops replaces the partial list with
                // CannotBeSynchronized copies of all local headers.
                Logger.AddError(ex, AppResources.ProjectSynchronizationServiceError);

                result.ProjectHeaders = await GetUnResolvableProjectsAsync(projectHeadersLocal);
                result.HasNetworkError = true;
            }
            finally
            {
                // Paired with the StartBatchCalls above, so the batch is closed even when an
                // exception was caught.
                _apiService.EndBatchCalls();
            }

            LastSuccessSynchronizationResult = result.ProjectHeaders;
            return result;
        }

        /// <summary>
        /// Evaluate the time period between two synchronization
        /// </summary>
        /// <returns></returns>
        public bool IsTimePeriodExceeded()
        {
            // Returns true while no more than TimePeriod seconds have passed since the last run
            // began. Example: TimePeriod 60 and last run 45 s ago gives 45 <= 60, so true; before
            // any run the timestamp is DateTime.MinValue, the gap is huge and the result is false.
            if ((DateTime.Now - _lastSynchronizationTimestamp).TotalSeconds <= _optionService.TimePeriod)
            {
                return true;
            }
            else { return false; }
        }

        /// <summary>
        /// Uploads a project that exists only locally as a new cloud project and assigns the
        /// signed-in user as its creator, owner and last modifier. Errors are logged and swallowed,
        /// so a sync run carries on with the next project.
        /// </summary>
        public async Task FirstTimeUploadProjectInCloudAsync(IProjectHeader localProjectHeader)
        {
            try
            {
                var projectToUpload = await _projectRepository.FindProjectByGuidAsync(localProjectHeader.Guid);
                if (projectToUpload != null)
                {
                    projectToUpload.CreatorUserProfile = _optionService.AuthenticatedUserProfile;
                    projectToUpload.OwnerUserProfile = _optionService.AuthenticatedUserProfile;
                    projectToUpload.LastModifierUserProfile = _optionService.AuthenticatedUserProfile;
                    // Raised before the POST so the cloud copy starts at the next version; if the
                    // upload fails, the raised number is not saved locally.
                    projectToUpload.CloudVersion += 1;

                    // SaveProjectInCloudAsync posts only projects whose CloudStatus is
                    // SaveOnlyInLocal; any other status returns a failed result without a request.
                    var requestResult = await SaveProjectInCloudAsync(projectToUpload);
                    if (requestResult?.IsSuccess ?? false)
                    {
                        projectToUpload.CloudStatus = CloudStatusType.InSync;
                        await _projectRepository.SaveProjectAsync(projectToUpload, null);
                    }
                }
            }
            catch (Exception ex)
            {
                Logger.AddError(ex, "Error with project upload - header exists, project don't");
            }
        }

        /// <summary>
        /// SYNCHRONIZE SINGLE PROJECT
        /// </summary>
        /// <param name="headerLocal">Header from local database. This can be null.</param>
        /// <param name="headerFromCloud">Project header from new synchronization. This can be null.</param>
        /// <param name="localProject">Complete project from local database. This can be null.</param>
        /// <returns></returns>
        public async Task<SingleProjectSynchronizationResult> SynchronizeSingleProjectAsync(
                                                IProjectHeader headerLocal,
                                                IProjectHeader headerFromCloud,
                                                IProject localProject,
                                                bool isAlertDispalyingAllowed)
        {
            // With no local header the project exists only in the cloud, so it is flagged here and
            // never downloaded.
            if (headerLocal == null)
            {
                if (headerFromCloud != null)
                {
                    headerFromCloud.CloudStatus = CloudStatusType.SaveOnlyInCloud;
                }
            }
            else
            {
                if (headerFromCloud != null) // not null
                {
                    // if projects are in different versions -> firstly need to achieve sync
                    if (headerLocal.ModificationDate != headerFromCloud.ModificationDate || headerLocal.CloudVersion != headerFromCloud.CloudVersion)
                    {
                        // Decision order, traced: a newer cloud date pulls whatever the versions
                        // are; otherwise equal versions push, for example both at 3 become 4;
                        // otherwise the versions differ with a cloud date that is not newer, for
                        // example local 3 and cloud 4, and the project goes into conflict.
                        if (headerFromCloud.ModificationDate > headerLocal.ModificationDate)
                        {
                            // PULL
                            await PullProjectFromCloudAsync(headerLocal, localProject);
                        }
                        else if (headerLocal.CloudVersion == headerFromCloud.CloudVersion)
                        {
                            await PushProjectToCloudAsync(headerLocal, localProject);
                        }
                        else
                        {
                            // The conflict case returns early and skips the final Synchronized
                            // result, so callers can tell it apart.
                            await SetProjectInConflictAsync(headerLocal, localProject);

                            return SingleProjectSynchronizationResult.InConflict;
                        }
                    }
                    else // same project headers + no conflict
                    {
                        // Dates and versions match, so only the sharing fields can differ; the
                        // header is saved only when one of them changed.
                        if (headerFromCloud.IsOwner != headerLocal.IsOwner
                            || headerFromCloud.ContributorCount != headerLocal.ContributorCount
                            || headerFromCloud.OwnerEmail != headerLocal.OwnerEmail)
                        {
                            headerLocal.IsOwner = headerFromCloud.IsOwner;
                            headerLocal.ContributorCount = headerFromCloud.ContributorCount;
                            headerLocal.OwnerEmail = headerFromCloud.OwnerEmail;
                            await _projectHeaderRepository.SaveProjectHeaderAsync(headerLocal);
                        }

                        // A conflict flag left from an earlier run is cleared now that both sides
                        // match.
                        await ClearConflictStateAsync(headerLocal, localProject);
                    }
                }
                else // headerFromCloud == null
                {
                    // An undefined status is only logged; the owner check below still decides what
                    // happens.
                    if (headerLocal.CloudStatus == CloudStatusType.Undefined)
                    {
                        _logger.AddLog(
                            "Need to handle a project with undefined Cloud status.",
                            "",
                            true);
                    }

                    if (headerLocal.IsOwner)
                    {
                        // Warning: it's not very good to make dependency injection via MvvmCross Mvx class
                        // but there is some technical troubles that makes it inevitable
                        ICurrentProjectService currentProjectService = Mvx.IoCProvider.Resolve<ICurrentProjectService>();
                        // The project that is currently open is not uploaded during sync; it is
                        // considered again on a later run.
                        if (currentProjectService.CurrentProjectModel?.Project?.Guid != headerLocal.Guid)
                        {
                            await FirstTimeUploadProjectInCloudAsync(headerLocal);
                        }
                    }
                    else // some reason made access to project lost
                    {
                        // A project that is not owned and is missing from the cloud means access
                        // was lost: the local project, its project pictures and its inventory
                        // pictures are removed.
                        if (isAlertDispalyingAllowed)
                        {
                            _userDialogs.Alert(AppResources.MultiUserSomeProjectAccessLost);
                        }
                        var projectToDelete = await _projectRepository.FindProjectByGuidAsync(headerLocal.Guid);
                        if (projectToDelete != null)
                        {
                            _projectPicturesService.DeleteProjectPicturesByProjectGuid(projectToDelete.Guid);
                            _inventoryPicturesService.DeleteInventoryPicturesByProjectGuidId(projectToDelete.Guid);
                            await _projectRepository.DeleteAsync(projectToDelete);
                        }

                        // Returned even when no local project was found, so the caller still
                        // suppresses further alerts.
                        return SingleProjectSynchronizationResult.Deleted;
                    }
                }
            }

            return SingleProjectSynchronizationResult.Synchronized;
        }

        /// <summary>
        /// Loads the project when none was passed; a failed or empty lookup returns the header
        /// unchanged. Otherwise the project and header both get NeedToBeResolved and the project is
        /// flagged InConflict, but only the project is saved, so the header change stays on the
        /// passed instance.
        /// </summary>
        public async Task<IProjectHeader> SetProjectInConflictAsync(IProjectHeader headerLocal, IProject localProject)
        {
            if (localProject == null)
            {
                try
                {
                    localProject = await _projectRepository.FindProjectByGuidAsync(headerLocal.Guid);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "");
                    return headerLocal;
                }
            }

            if (localProject == null)
            {
                return headerLocal;
            }

            localProject.CloudStatus = headerLocal.CloudStatus = CloudStatusType.NeedToBeResolved;
            localProject.InConflict = true;

            await _projectRepository.SaveProjectAsync(localProject, null);

            return headerLocal;
        }

        /// <summary>
        /// Loads the project when none was passed, logging and returning on a lookup error. A
        /// project is written back only when it was flagged InConflict, and it then returns to
        /// InSync.
        /// </summary>
        public async Task ClearConflictStateAsync(IProjectHeader headerLocal, IProject localProject)
        {
            if (localProject == null)
            {
                try
                {
                    localProject = await _projectRepository.FindProjectByGuidAsync(headerLocal.Guid);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "");
                    return;
                }
            }

            if (localProject == null)
            {
                // A header whose project cannot be found is treated as orphaned and deleted.
                await _projectHeaderRepository.DeleteAsync(headerLocal);
            }
            else if (localProject.InConflict)
            {
                // If we work only in temporary project, it's needed to exit from conflict mode.
                localProject.InConflict = false;
                localProject.CloudStatus = CloudStatusType.InSync;

                await _projectRepository.SaveProjectAsync(localProject, null);
            }
        }

        /// <summary>
        /// Downloads the full cloud project and saves it locally as InSync, replacing the local
        /// data. Returns without changes when the download yields null.
        /// </summary>
        public async Task PullProjectFromCloudAsync(IProjectHeader headerLocal, IProject localProject)
        {
            var projectFromCloud = await GetProjectFromCloudAsync(headerLocal.Guid);

            if (projectFromCloud == null)
            {
                return;
            }

            // Fills language and country codes that older cloud projects may lack, before the
            // project is saved.
            LegacyProjectChecking(projectFromCloud);

            if (localProject != null)
            {
                // Copies the cloud values into the caller's in-memory project so that instance
                // reflects the pull; the object that is saved is the downloaded one.
                localProject.InjectFrom(projectFromCloud);
            }

            projectFromCloud.CloudStatus = CloudStatusType.InSync;
            projectFromCloud.InConflict = false;

            // Sharing fields come from the local header and are handed to the save, so they are
            // kept on the stored header.
            var sharingInfo = new SharingInfo
            {
                IsOwner = headerLocal.IsOwner,
                OwnerEmail = headerLocal.OwnerEmail,
                ContributorCount = headerLocal.ContributorCount
            };
            // headerLocal now refers to the header returned by the save, so the status and date
            // set below apply to that object.
            headerLocal = await _projectRepository.SaveProjectAsync(projectFromCloud, sharingInfo);

            // A failed save returns no header; the project then stays as it was.
            if (headerLocal != null)
            {
                headerLocal.CloudStatus = CloudStatusType.InSync;
                headerLocal.ModificationDate = projectFromCloud.ModificationDate;
            }
        }

        /// <summary>
        /// Sends local changes to the cloud as the next version and returns the same header
        /// instance. A lookup failure or a missing project returns the header untouched.
        /// </summary>
        public async Task<IProjectHeader> PushProjectToCloudAsync(IProjectHeader headerLocal, IProject localProject)
        {
            if (localProject == null)
            {
                try
                {
                    localProject = await _projectRepository.FindProjectByGuidAsync(headerLocal.Guid);
                }
                catch (Exception ex)
                {
                    Logger.AddError(ex, "");
                    return headerLocal;
                }
            }

            if (localProject == null)
            {
                return headerLocal;
            }

            // Both versions are raised before the PUT so the upload carries the new number; for
            // example 3 becomes 4 on the project and the header, and both go back to 3 on failure.
            localProject.CloudVersion++;
            localProject.CloudStatus = headerLocal.CloudStatus = CloudStatusType.InSync;
            localProject.InConflict = false;
            localProject.LastModifierUserProfile = _optionService.AuthenticatedUserProfile;

            headerLocal.CloudVersion++;

            var result = await UpdateProjectInCloudAsync(localProject);
            // A failed update is logged, the raised versions are restored and nothing is saved
            // locally.
            if (!result.IsSuccess)
            {
                Logger.AddLog("Synchronization service", $"Could not {nameof(UpdateProjectInCloudAsync)}().", true);
                localProject.CloudVersion--;
                headerLocal.CloudVersion--;
                return headerLocal;
            }

            // Saved locally only after the cloud accepted the update, so the local and cloud
            // versions stay equal.
            await _projectRepository.SaveProjectAsync(localProject, null);

            return headerLocal;
        }

        /// <summary>
        /// Deletes a project in the cloud and reports whether that worked; any exception is logged
        /// and yields false, leaving the caller to decide how to handle it.
        /// </summary>
        public async Task<bool> DeleteFromCloudAsync(Guid projectGuid)
        {
            bool deletionResult = false;
            try
            {
                _apiService.StartBatchCalls();
                deletionResult = await _apiService.MakeApiCallAsync(async apiClient =>
                {
                    // The lambda returns true only after the status check on the delete response
                    // has run.
                    using (var response = await apiClient.DeleteAsync(_apiUriFactory.DeleteProject(projectGuid)))
                    {
                        await response.EnsureSuccessStatusCodeAsync();
                        return true;
                    }
                });
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, "Failed to delete cloud project");
            }
            finally
            {
                _apiService.EndBatchCalls();
            }

            return deletionResult;
        }

        /// <summary>
        /// Passing false stops the loading dialog for later API calls until it is enabled again.
        /// </summary>
        public void SetUINotification(bool isEnabled)
        {
            _disableUINotification = !isEnabled;
        }

        /// <summary>
        /// Downloads and deserializes the full project; a NotFound or Forbidden reply shows the
        /// "project lost in the meantime" alert before the status check runs.
        /// </summary>
        public async Task<IProject> GetProjectFromCloudAsync(Guid guid) =>
            await _apiService.MakeApiCallAsync(async apiClient =>
                {
                    using (var response = await apiClient.GetAsync(_apiUriFactory.GetProject(guid)))
                    {
                        if (response.StatusCode == HttpStatusCode.NotFound
                            || response.StatusCode == HttpStatusCode.Forbidden)
                        {
                            _userDialogs.Alert(AppResources.MultiUserProjectLostInTheMeantime);
                        }
                        await response.EnsureSuccessStatusCodeAsync();

                        InstallationModel.Project project;
                        string jsonString = await response.Content.ReadAsStringAsync();
                        try
                        {
                            // The catch rethrows the deserialization error unchanged instead of
                            // returning a project.
                            project = JsonConvert.DeserializeObject<InstallationModel.Project>(jsonString, _jsonSettingsCloud);
                        }
                        catch
                        {
                            project = null;
                            throw;
                        }
                        return project;
                    }
                });

        /// <summary>
        /// Fetches one header by Guid with the same cloud JSON settings as the full project.
        /// </summary>
        public async Task<IProjectHeader> GetProjectHeaderFromCloudAsync(Guid guid) =>
            await _apiService.MakeApiCallAsync(async apiClient =>
            {
                using (var response = await apiClient.GetAsync(_apiUriFactory.GetProjectHeader(guid)))
                {
                    await response.EnsureSuccessStatusCodeAsync();

                    var jsonString = await response.Content.ReadAsStringAsync();
                    return JsonConvert.DeserializeObject<InstallationModel.ProjectHeader>(jsonString, _jsonSettingsCloud);
                }
            });

        /// <summary>
        /// Fetches all cloud headers for the current data culture; it returns null on any failure,
        /// which the main sync treats as a network error.
        /// </summary>
        public async Task<IEnumerable<IProjectHeader>> GetHeaderListFromCloudAsync()
        {
            IEnumerable<IProjectHeader> projectHeaders = null;

            try
            {
                _apiService.StartBatchCalls();
                var headers = await _apiService.MakeApiCallAsync(async apiClient =>
                {
                    // The country segment is the data package culture, except that Swiss and
                    // Belgian cultures map to one country code: "de-CH" or "fr-CH" gives "CH",
                    // "fr-BE" or "nl-BE" gives "BE", and any other culture string is sent as it
                    // is.
                    string dataCountry = _parameterRepository.DataCultureInfo.DataPackageCulture;
                    if (_parameterRepository.DataCultureInfo.DataPackageCulture == "fr-CH" || _parameterRepository.DataCultureInfo.DataPackageCulture == "de-CH")
                    {
                        dataCountry = "CH";
                    }
                    if (_parameterRepository.DataCultureInfo.DataPackageCulture == "fr-BE" || _parameterRepository.DataCultureInfo.DataPackageCulture == "nl-BE")
                    {
                        dataCountry = "BE";
                    }
                    // The language comes from the data culture's two-letter language name,
                    // independent of the country mapping.
                    string dataLanguage = _parameterRepository.DataCultureInfo.TwoLetterISOLanguageName;
                    var address = _apiUriFactory.ProjectHeadersList(dataCountry, dataLanguage);
                    using (var response = await apiClient.GetAsync(address))
                    {
                        await response.EnsureSuccessStatusCodeAsync();

                        var jsonString = await response.Content.ReadAsStringAsync();
                        // Deserialized as concrete ProjectHeader objects exposed through the
                        // interface.
                        return JsonConvert.DeserializeObject<IEnumerable<InstallationModel.ProjectHeader>>(jsonString, _jsonSettingsCloud);
                    }
                });

                if (headers != null)
                {
                    projectHeaders = headers;
                }
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, "Failed to sync cloud project");
            }
            finally
            {
                _apiService.EndBatchCalls();
            }

            return projectHeaders;
        }

        /// <summary>
        /// Perform treatment on project to fix legacy , old format which is not compatible with last version.
        /// </summary>
        /// <param name="project">project to fix</param>
        private void LegacyProjectChecking(IProject project)
        {
            // Order matters: the language is filled first so the country fallback can use it.
            // Example: an empty language with application language "fr" gives language "fr", and
            // an empty country then becomes "FR".
            if (string.IsNullOrEmpty(project.ProjectParameters.DataTwoLetterISOLanguageCode))
            {
                project.ProjectParameters.DataTwoLetterISOLanguageCode = project.ProjectParameters.ApplicationTwoLetterISOLanguageName;
            }
            if (string.IsNullOrEmpty(project.ProjectParameters.DataTwoLetterISOCountryCode))
            {
                project.ProjectParameters.DataTwoLetterISOCountryCode = project.ProjectParameters.DataTwoLetterISOLanguageCode.ToUpper();
            }            
        }

        /// <summary>
        /// Drives the loading dialog from api service events through the static UserDialogs
        /// instance. An ended event acts only when a dialog is still showing.
        /// </summary>
        private void ApiService_ApiServiceStatusChanged(object sender, ApiServiceStatusEventArgs e)
        {
            if (_disableUINotification)
            {
                return;
            }

            if (e.StatusType == ApiServiceStatusType.ApiCallStarted)
            {
                // Replaces any previous reference, so an end event hides only the latest dialog.
                _apiServiceLoading = UserDialogs.Instance.Loading(e.CustomLabel);
            }
            else if (e.StatusType == ApiServiceStatusType.ApiCallEnded)
            {
                if (_apiServiceLoading != null && _apiServiceLoading.IsShowing)
                {
                    _apiServiceLoading.Hide();

                    _apiServiceLoading.Dispose();
                }
            }

        }

        #region "Private methods"

        /// <summary>
        /// Posts a project as a new cloud project. It returns Failed without a request when the
        /// project is null or its status is not SaveOnlyInLocal. Only HttpRequestException is
        /// caught and logged here, so other errors reach the caller.
        /// </summary>
        private async Task<RequestResult> SaveProjectInCloudAsync(IProject project)
        {
            try
            {
                if (project == null || project.CloudStatus != CloudStatusType.SaveOnlyInLocal)
                {
                    return RequestResult.Failed();
                }

                _apiService.StartBatchCalls();

                // The current labeling template type is written onto the project before
                // serialization so it travels with the upload.
                project.LabelingTemplateType = _optionRepository.LabelingTemplateType;

                return await _apiService.MakeApiCallAsync(async apiClient =>
                {
                    string projectSerializedText = JsonConvert.SerializeObject(project, _jsonSettingsCloud);

                    using (var content = new StringContent(projectSerializedText, Encoding.UTF8, ConstantMediaType))
                    using (var response = await apiClient.PostAsync(_apiUriFactory.ProjectAddition(), content))
                    {
                        await response.EnsureSuccessStatusCodeAsync();

                        return RequestResult.Success();
                    }
                });

            }
            catch (HttpRequestException ex)
            {
                _logger.AddError(ex, "Error in SaveProjectInCloudAsync");

                return RequestResult.Failed();
            }
            finally
            {
                _apiService.EndBatchCalls();
            }
        }

        /// <summary>
        /// Sends an existing project with PUT to the update address for its Guid; unlike
        /// SaveProjectInCloudAsync it checks no status and catches nothing.
        /// </summary>
        private async Task<RequestResult> UpdateProjectInCloudAsync(IProject project)
        {
            project.LabelingTemplateType = _optionRepository.LabelingTemplateType;

            return await _apiService.MakeApiCallAsync(async apiClient =>
            {
                string projectSerializedText = JsonConvert.SerializeObject(project, _jsonSettingsCloud);

                using (var content = new StringContent(projectSerializedText, Encoding.UTF8, ConstantMediaType))
                using (var response = await apiClient.PutAsync(_apiUriFactory.ProjectUpdate(project.Guid), content))
                {
                    await response.EnsureSuccessStatusCodeAsync();

                    return RequestResult.Success();
                }
            });
        }

        /// <summary>
        /// Creates new header objects through the repository and copies the values in, so the
        /// originals keep their status while the returned copies are marked CannotBeSynchronized.
        /// </summary>
        private async Task<List<IProjectHeader>> GetUnResolvableProjectsAsync(IEnumerable<IProjectHeader> projectHeadersLocal)
        {
            var unresolvableProjects = new List<IProjectHeader>();

            foreach (var header in projectHeadersLocal)
            {
                var headerCopy = await _projectHeaderRepository.CreateNewAsync();

                headerCopy.InjectFrom(header);

                headerCopy.CloudStatus = CloudStatusType.CannotBeSynchronized;
                unresolvableProjects.Add(headerCopy);
            }

            return unresolvableProjects;
        }

        /// <summary>
        /// Unlike the unresolvable case, this marks the given headers themselves SaveOnlyInLocal
        /// and returns them in a new list.
        /// </summary>
        private List<IProjectHeader> GetUnauthorizedProjects(IEnumerable<IProjectHeader> projectHeadersLocal)
        {
            var unauthorizedProjects = new List<IProjectHeader>();

            foreach (var header in projectHeadersLocal)
            {
                header.CloudStatus = CloudStatusType.SaveOnlyInLocal;
                unauthorizedProjects.Add(header);
            }

            return unauthorizedProjects;
        }
        #endregion
    }
}
