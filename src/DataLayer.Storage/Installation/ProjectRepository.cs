/*
 * Stores each project as JSON at DataPackageFolderPath/projects/<guid>/project.json and keeps a
 * matching project header in step through IProjectHeaderRepository on every save and delete.
 * Listing and lookup by Id reread every project file through LoadProjectsAsync, using the same
 * converter-based settings that writing uses. Saving writes the file first and then updates or
 * creates the header. Copying clones a project through a JSON round trip, gives the clone a new Id
 * and Guid, and saves it. The Initialize methods set defaults on a project from options, the
 * wiring-range catalog and the project's country: documents, labelling, layout, wiring ranges,
 * mounting, tree node types and the main incoming device.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Installation.WiringAccessoriesItems;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Serialization;
using Message.Portable.Resources;
using Newtonsoft.Json;

namespace DataLayer.Storage.Installation
{
    public class ProjectRepository : IProjectRepository
    {
        public const string ConstantProjectStructureVersion = "4.2.0";

        /// <summary>
        /// Every read, write and delete below builds its path from these two names, so changing
        /// either leaves files that were stored before under paths no longer looked at.
        /// </summary>
        private const string ConstantProjectFileName = "project.json";
        private const string ConstantProjectFolder = "projects";

        private readonly IWiringAccessoriesRangeRepository _wiringAccessoriesRangeRepository;

        private readonly ILogger _logger;
        private readonly IDataFolderPath _folderPath;
        private readonly IOptionRepository _optionRepository;
        private readonly IProjectHeaderRepository _projectHeaderRepository;
        private readonly IParameterRepository _parameterRepository;

        /// <summary>
        /// Built once with ProjectJsonConverter and used both to serialize and to deserialize, so
        /// files written here read back through the same conversions, and the clone in
        /// CopyProjectAsync passes through them too.
        /// </summary>
        private readonly JsonSerializerSettings _jsonSettingsLocal;

        public ProjectRepository(IOptionRepository optionRepository,
            IProjectHeaderRepository projectHeaderRepository,
            IParameterRepository parameterRepository,
            ILogger logger,
            IDataFolderPath dataFolderPath,
            IWiringAccessoriesRangeRepository wiringAccessoriesRangeRepository)
        {
            _folderPath = dataFolderPath;
            _wiringAccessoriesRangeRepository = wiringAccessoriesRangeRepository;
            _logger = logger;

            _optionRepository = optionRepository;

            _projectHeaderRepository = projectHeaderRepository;
            _parameterRepository = parameterRepository;

            _jsonSettingsLocal = JsonSerializerSettingsFactory.Create(ProjectJsonConverter.Instance);
        }

        public async Task<IProject> CopyProjectAsync(IProject project)
        {
            // The stored projects are loaded only to find the highest Id. With stored Ids 3 and 7
            // the copy gets 8, and with none DefaultIfEmpty yields 0, so the copy gets 1.
            List<IProject> projects = await LoadProjectsAsync();

            // Serializing and reading back gives a new object graph that shares nothing with the
            // input. Anything these settings leave out of the JSON is not carried into the copy.
            var serialized = JsonConvert.SerializeObject(project, _jsonSettingsLocal);
            var newProject = JsonConvert.DeserializeObject<Project>(serialized, _jsonSettingsLocal);
            // Id is one more than the highest Id of the stored projects, so no other project has it.
            newProject.Id = projects.Select(stored => stored.Id).DefaultIfEmpty().Max() + 1;
            // A fresh Guid gives the copy its own folder and its own header, so saving it cannot
            // overwrite the source project's file.
            newProject.Guid = Guid.NewGuid();
            // Cloud state is reset, so the copy counts as local only with no cloud version.
            newProject.CloudStatus = CloudStatusType.Local;
            newProject.CloudVersion = 0;
            newProject.ModificationDate = DateTime.Now;
            // Creator, owner and user id all come from the signed-in profile. With no profile the
            // two profiles are null and the ?. makes the user id null as well.
            newProject.CreatorUserProfile = _optionRepository.AuthenticatedUserProfile;
            newProject.OwnerUserProfile = _optionRepository.AuthenticatedUserProfile;
            newProject.UserId = _optionRepository.AuthenticatedUserProfile?.IdUserMyBraroren;

            // The new header records the current user as owner. The other sharing fields keep
            // their defaults.
            SharingInfo sharingInfo = new SharingInfo
            {
                IsOwner = true
            };

            // SaveProjectAsync logs failures instead of throwing, so the copy is returned even
            // when writing it failed.
            await SaveProjectAsync(newProject, sharingInfo);

            return newProject;
        }

        public async Task<IEnumerable<IProject>> GetAllAsync()
        {
            return await this.LoadProjectsAsync();
        }

        public async Task<IProject> FindProjectByGuidAsync(Guid guid)
        {
            string folderProjectPath = Path.Combine(_folderPath?.DataPackageFolderPath, ConstantProjectFolder, guid.ToString());
            // CreateDirectory makes the guid folder when it is missing. A lookup for an unknown
            // guid therefore leaves an empty folder, which LoadProjectsAsync skips, and then
            // returns null because the folder has no project.json.
            DirectoryInfo directoryInfo = Directory.CreateDirectory(folderProjectPath);
            if (directoryInfo.Exists)
            {
                string projectFilePath = Path.Combine(folderProjectPath, ConstantProjectFileName);
                if (File.Exists(projectFilePath))
                {
                    // A file that deserializes to null is returned as null. Read or parse errors
                    // are not caught here, so they end the returned task with that exception.
                    return await Task.FromResult(JsonConvert.DeserializeObject<Project>(File.ReadAllText(projectFilePath), _jsonSettingsLocal));
                }
            }
            return await Task.FromResult((IProject)null);
        }

        public async Task<IProject> FindByIdAsync(int id)
        {
            // Every project file is read to find one project. If Ids repeat, the first match wins,
            // and the result is null when none match.
            var projects = await this.LoadProjectsAsync();

            return projects.FirstOrDefault((project) => 
            {
                return project.Id == id;
            });
        }

        public Task<IProject> CreateNewAsync()
        {
            // Always completes with null; no project object is built here.
            return Task.FromResult((IProject)null);
        }

        /// <summary>
        /// Reads every project.json under the projects folder. Folders without a file, and files
        /// that deserialize to null, are skipped. A file that cannot be read is logged and skipped,
        /// so the other projects are still listed; any other exception is logged and the projects
        /// read so far are returned.
        /// </summary>
        public async Task<List<IProject>> LoadProjectsAsync()
        {
            List<IProject> projects = new List<IProject>();

            try
            {
                var projectFolderPath = Path.Combine(_folderPath?.DataPackageFolderPath, ConstantProjectFolder);
                // The folder is created first, so a fresh install yields an empty list instead of
                // a DirectoryNotFoundException.
                var directoryInfo = Directory.CreateDirectory(projectFolderPath);
                if (directoryInfo.Exists)
                {
                    foreach (var projectFolderInfo in directoryInfo.GetDirectories())
                    {
                        string projectFilePath = Path.Combine(projectFolderInfo.FullName, ConstantProjectFileName);
                        if (File.Exists(projectFilePath))
                        {
                            try
                            {
                                var project = JsonConvert.DeserializeObject<Project>(File.ReadAllText(projectFilePath), _jsonSettingsLocal);
                                if (project != null)
                                {
                                    projects.Add(project);
                                }
                            }
                            catch (Exception ex)
                            {
                                _logger.AddError(ex, "LoadProjectsAsync failed");
                            }
                        }
                    }
                }
                return await Task.FromResult(projects);
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, "LoadProjectsAsync failed");
                return await Task.FromResult(projects);
            }
        }

        /// <summary>
        /// Writes the JSON file first and the header second, so a failed file write leaves the
        /// header as it was. Any failure is only logged, and the header is then null.
        /// </summary>
        public async Task<IProjectHeader> SaveProjectAsync(IProject project, SharingInfo sharingInfo)
        {
            IProjectHeader projectHeader = null;

            try
            {
                // Create folder path if not exist
                var folderProjectPath = Path.Combine(_folderPath.DataPackageFolderPath, ConstantProjectFolder, project.Guid.ToString());
                // Does nothing when the folder exists. It is needed for new or copied projects,
                // whose guid folder does not exist yet.
                Directory.CreateDirectory(folderProjectPath);

                // Update  project/guid/project.json file
                string filePath = Path.Combine(folderProjectPath, ConstantProjectFileName);
                string serializedRequest = JsonConvert.SerializeObject(project, _jsonSettingsLocal);
                // Replaces any previous content of project.json in full.
                File.WriteAllText(filePath, serializedRequest);

                // Update header project
                projectHeader = await UpdateProjectHeaderAsync(project, sharingInfo);
            }
            catch (Exception e)
            {
                _logger.AddError(e, "Saving project failed");
            }

            return projectHeader;
        }

        public async Task<bool> DeleteAsync(IProject item)
        {
            try
            {
                if (item == null)
                {
                    return false;
                }

                // Only project.json is removed. The guid folder stays, and LoadProjectsAsync skips
                // it because it holds no file.
                var folderProjectPath = Path.Combine(_folderPath.DataPackageFolderPath, ConstantProjectFolder, item.Guid.ToString());
                var filePath = Path.Combine(folderProjectPath, ConstantProjectFileName);

                // The header is handled first: if finding or deleting it throws, the file is kept
                // and false is returned. File.Delete does not throw when the file is already gone.
                var projectHeader = await _projectHeaderRepository.FindProjectHeaderByGuidAsync(item.Guid);
                await _projectHeaderRepository.DeleteAsync(projectHeader);

                File.Delete(filePath);
            }
            catch (Exception ex)
            {
                _logger.AddError(ex, "Delete local project failed");
                return false;
            }

            return true;
        }

        public async Task<string> GetProjectNameAsync()
        {
            // Names come from the headers for the current data culture, not from the project
            // files.
            IEnumerable<IProjectHeader> projects = await _projectHeaderRepository.GetAllProjectHeadersAsync(_parameterRepository.DataCultureInfo);
            IEnumerable<string> projectNames = projects.Select(project => project.Name);

            // A name counts only if it splits into exactly two space-separated parts, begins with
            // AppResources.GlobalProject, and has a second part made only of digits. For example
            // "<GlobalProject> 7" qualifies, while "<GlobalProject> 7 b" and "<GlobalProject> x"
            // do not.
            IEnumerable<string> globalProjectNames = projectNames.Where(projectName => 
            projectName.StartsWith(AppResources.GlobalProject) && projectName.Split(' ').Length == 2 && Regex.IsMatch(projectName.Split(' ')[1], @"^\d+$"));
            // With no qualifying names the suggested number is 1.
            var value = 1;
            if (globalProjectNames.Count() > 0)
            {
                // Sorting by GetProjectNumber compares numbers, not text. Among 2 and 10 it picks
                // 10, so the result is "<GlobalProject> 11". If the top number does not parse as
                // an int, numbering restarts at 1.
                var successGetInt = int.TryParse(globalProjectNames.OrderByDescending(name => this.GetProjectNumber(name)).First().Split(' ')[1], out value);

                if (successGetInt && value + 1 <= int.MaxValue)
                {
                    value = value + 1;
                }
                else
                {
                    value = 1;
                }
            }

            return AppResources.GlobalProject + " " + value.ToString();
        }

        public void InitializeCommunicationBox(IEnumerable<ProjectDistributionBoardNode> distributionBoardNodes)
        {
            foreach (var node in distributionBoardNodes)
            {
                // Existing boxes are kept; only nodes without one get a new default
                // CommunicationBox.
                if (node.CommunicationBox == null)
                {
                    node.CommunicationBox = new CommunicationBox();
                }
            }
        }

        public void InitializeDocumentTypes(IProject project, bool hasDistributionBoard)
        {
            // Replaces any previous list. SpecificationSheet is always included, and
            // ManufactoringSheet is added when the project has a distribution board.
            List<DocumentType> documentTypes = new List<DocumentType>() { DocumentType.SpecificationSheet };
            if (hasDistributionBoard)
            {
                documentTypes.Add(DocumentType.ManufactoringSheet);
            }

            project.DocumentTypes = documentTypes;
        }

        public void InitializeLabelingCutMarkType(IProject project)
        {
            // Like the other single-value Initialize methods here, this overwrites the current
            // value without looking at it.
            project.LabelingCutMarkType = LabelingCutMarkType.HorizontalLine;
        }

        public void InitializePrintLogo(IProject project)
        {
            // This is a substring match, so any country code containing either pair turns the logo
            // on. Every other code sets it off explicitly.
            if (_optionRepository.CountryCode.Contains("FR") || _optionRepository.CountryCode.Contains("GB")) // France and United Kingdom
            {
                project.IsLogoPrinted = true;
            }
            else
            {
                project.IsLogoPrinted = false;
            }
        }

        public void InitializeModularStrip(IProject project)
        {
            project.AreModularStripsRequired = true;
        }

        public void InitializeEnclosureStrip(IProject project)
        {
            project.AreEnclosureStripsRequired = true;
        }

        public void InitializeAreNotesRequired(IProject project)
        {
            project.AreNotesRequired = true;
        }

        public void InitializeLabelingPaperType(IProject project)
        {
            project.LabelingPaperType = LabelingPaperType.Precut;
        }

        public void InitializeLayoutViews(IProject project)
        {
            // Replaces any existing views with a single 3D view that includes the plastron.
            project.LayoutViews = new List<LayoutView>() { new LayoutView() { IsWithPlastron = true, LayoutViewDimensionType = LayoutViewDimensionType.ThreeD } };
        }

        public void InitializeWiringAccessoriesRange(IProject project)
        {
            // When no default range is returned, the project is left unchanged.
            var wiringAccessoriesRange = _wiringAccessoriesRangeRepository.GetDefaultWiringAccessoriesRange();

            if (wiringAccessoriesRange != null)
            {
                // The default range Id overwrites whatever range every room and every plate
                // function item had before.
                foreach (var room in project.Rooms)
                {
                    room.IdWiringAccessoriesRange = wiringAccessoriesRange.Id;

                    foreach(var plateFunctionItem in room.PlateFunctionItems)
                    {
                        plateFunctionItem.IdWiringAccessoriesRange = wiringAccessoriesRange.Id;
                    }
                }
            }
        }

        public void InitializeMountingAndProductType(IProject project)
        {
            foreach(var room in project.Rooms)
            {
                // Each room and each plate function item is resolved against its own range Id.
                // Items are still handled when their room's range is not found.
                var wiringAccessoryRange = _wiringAccessoriesRangeRepository.FindById(room.IdWiringAccessoriesRange);
                if (wiringAccessoryRange != null)
                {
                    // Only Undefined values are filled. Surface is chosen whenever the range's
                    // flags include it, otherwise Flush, even when the range lists neither. For
                    // example, Flush|Surface gives Surface and Flush alone gives Flush.
                    if (room.MountingType == MountingType.Undefined)
                    {
                        if (wiringAccessoryRange.AvailableMountingTypes.HasFlag(MountingType.Surface))
                        {
                            room.MountingType = MountingType.Surface;
                        }
                        else
                        {
                            room.MountingType = MountingType.Flush;
                        }
                    }

                    if (room.ProductType == WiringAccessoriesProductType.Undefined)
                    {
                        // Product type follows the same rule: Associable when the range offers it,
                        // else Complete.
                        if (wiringAccessoryRange.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Associable))
                        {
                            room.ProductType = WiringAccessoriesProductType.Associable;
                        }
                        else
                        {
                            room.ProductType = WiringAccessoriesProductType.Complete;
                        }
                    }
                }

                foreach (var plateFunctionItem in room.PlateFunctionItems)
                {
                    var wiringAccessoryRangePlateFunc = _wiringAccessoriesRangeRepository.FindById(plateFunctionItem.IdWiringAccessoriesRange);
                    if (wiringAccessoryRangePlateFunc != null)
                    {
                        if (plateFunctionItem.MountingType == MountingType.Undefined)
                        {
                            if (wiringAccessoryRangePlateFunc.AvailableMountingTypes.HasFlag(MountingType.Surface))
                            {
                                plateFunctionItem.MountingType = MountingType.Surface;
                            }
                            else
                            {
                                plateFunctionItem.MountingType = MountingType.Flush;
                            }
                        }

                        if (plateFunctionItem.ProductType == WiringAccessoriesProductType.Undefined)
                        {
                            if (wiringAccessoryRangePlateFunc.AvailableProductTypes.HasFlag(WiringAccessoriesProductType.Associable))
                            {
                                plateFunctionItem.ProductType = WiringAccessoriesProductType.Associable;
                            }
                            else
                            {
                                plateFunctionItem.ProductType = WiringAccessoriesProductType.Complete;
                            }
                        }
                    }
                }
            }
        }

        public void InitializeDistributionTreeNodeType(IProject project)
        {
            // The root is relabelled and typed before the empty check below, so it changes even
            // when it has no children.
            ITreeNode rootProjectNode = project.RootTreeNode;
            rootProjectNode.Label = null;
            rootProjectNode.NodeType = NodeType.MainRoot;

            IList<ITreeNode> level0Nodes = rootProjectNode.Children;

            // A level-zero node is a power supply when its label equals one of these strings
            // exactly, with case-sensitive comparison.
            var localisedPowerSupplies = new string[]
            {
                "Power Supply",
                "Alimentation",
                "Einspeisung",
                "Zasilanie",
                "Strömförsörjning",
                "Voeding"
            };
            if (level0Nodes?.Any() != true)
            {
                return;
            }

            // Matched nodes get a type and lose their label. An unmatched node keeps its label and
            // type and is only logged. Because labels are cleared, a second run finds no matches
            // and logs every level-zero node.
            foreach (ITreeNode node in level0Nodes)
            {
                if (localisedPowerSupplies.Contains(node.Label))
                {
                    node.NodeType = NodeType.PowerSupply;
                    node.Label = null;
                }
                else if (node.Label == "Inter_sectionneur")
                {
                    node.NodeType = NodeType.MainIncomingSwitch;
                    node.Label = null;
                }
                else if (node.Label == "Parafoudre")
                {
                    node.NodeType = NodeType.SurgeProtectionDevice;
                    node.Label = null;
                }
                else
                {
                    _logger.AddLog("ProjectRepository UpdateToNodeType", "Level zero node issue: [" + node.Label + "]", true);
                }
                // Runs for matched and unmatched nodes alike, so every node below level zero
                // becomes Common with no label.
                UpdateCommonChildNodesRecursively(node);
            }
        }

        public void InitializeMainIncomingDeviceType(IProject project, ProjectDistributionBoardNode distributionBoardNode, Func<MainIncomingDeviceType> fallbackValue)
        {
            IDistributionBoard distributionBoard = distributionBoardNode.DistributionBoard;
            // A type that is already set is never changed.
            if (distributionBoard.MainIncomingDeviceType != MainIncomingDeviceType.Undefined)
            {
                return;
            }
            IProduct mainIncomingDevice = distributionBoard.MainIncomingDevice;

            // The country comes from the project's parameters. For example, "DE" gives
            // ResidualCurrentCircuitBreaker whatever the device, while a code not listed here goes
            // to the fallback.
            switch (project.ProjectParameters.DataTwoLetterISOCountryCode)
            {
                case "FR":
                    // For "FR" with no main incoming device the type stays Undefined, so the
                    // fallback below decides.
                    if (mainIncomingDevice != null)
                    {
                        // IsMainIncomingBreaker true maps to Switch; false or null
                        // maps to CircuitBreaker.
                        distributionBoard.MainIncomingDeviceType = mainIncomingDevice.IsMainIncomingBreaker == true ? MainIncomingDeviceType.Switch : MainIncomingDeviceType.CircuitBreaker;
                    }
                    break;
                case "DE":
                    distributionBoard.MainIncomingDeviceType = MainIncomingDeviceType.ResidualCurrentCircuitBreaker;
                    break;
                case "SE":
                    distributionBoard.MainIncomingDeviceType = MainIncomingDeviceType.External;
                    break;
                case "PL":
                    distributionBoard.MainIncomingDeviceType = MainIncomingDeviceType.CircuitBreaker;
                    break;
                default:
                    break;
            }

            // The delegate runs only when no country rule above set a type; otherwise it is never
            // called.
            if (distributionBoard.MainIncomingDeviceType == MainIncomingDeviceType.Undefined)
            {
                distributionBoard.MainIncomingDeviceType = fallbackValue.Invoke();
            }
        }

        private int GetProjectNumber(string projectName)
        {
            // Callers pass names already filtered to two parts, so index 1 exists. A part that
            // does not parse as an int gives 0, which sorts it last.
            var splittedProjectName = projectName.Split(' ')[1];
            var result = int.TryParse(splittedProjectName, out int projectNumber);
            return projectNumber;
        }

        private void UpdateCommonChildNodesRecursively(ITreeNode treeNode)
        {
            // A null node or a node without children ends the recursion. The node passed in is
            // left as it is; only its descendants change, depth first.
            if (treeNode?.Children?.Any() != true)
            {
                return;
            }

            foreach (ITreeNode childNode in treeNode.Children)
            {
                childNode.NodeType = NodeType.Common;
                childNode.Label = null;
                UpdateCommonChildNodesRecursively(childNode);
            }
        }

        private async Task<IProjectHeader> CreateAndSaveProjectHeaderAsync(IProject project, SharingInfo sharingInfo)
        {
            IProjectHeader projectHeader = await _projectHeaderRepository.CreateNewAsync();
            // Without sharingInfo, the owner, contributor count and owner email keep whatever
            // CreateNewAsync gave them.
            if (sharingInfo != null)
            {
                projectHeader.IsOwner = sharingInfo.IsOwner;
                projectHeader.ContributorCount = sharingInfo.ContributorCount;
                projectHeader.OwnerEmail = sharingInfo.OwnerEmail;
            }
            projectHeader.CloudStatus = project.CloudStatus;
            projectHeader.CloudVersion = project.CloudVersion;
            // Language and country are written only when a header is created;
            // UpdateProjectHeaderAsync never changes them.
            projectHeader.DataTwoLetterISOLanguageName = project.ProjectParameters.DataTwoLetterISOLanguageCode;
            projectHeader.DataTwoLetterISOCountryCode = project.ProjectParameters.DataTwoLetterISOCountryCode;
            projectHeader.Guid = project.Guid;
            projectHeader.ModificationDate = project.ModificationDate;
            projectHeader.Name = project.Name;

            await _projectHeaderRepository.SaveProjectHeaderAsync(projectHeader);
            return projectHeader;
        }

        private async Task<IProjectHeader> UpdateProjectHeaderAsync(IProject project, SharingInfo sharingInfo)
        {
            // Headers are matched to projects by Guid, not by Id.
            IProjectHeader projectHeader = await _projectHeaderRepository.FindProjectHeaderByGuidAsync(project.Guid);
            if (projectHeader != null)
            {
                projectHeader.ModificationDate = project.ModificationDate;
                projectHeader.CloudVersion = project.CloudVersion;
                projectHeader.CloudStatus = project.CloudStatus;
                projectHeader.Name = project.Name;
                projectHeader.ModificationDate = project.ModificationDate;
                
                // A null sharingInfo keeps the header's previous sharing fields.
                if (sharingInfo != null)
                {
                    projectHeader.IsOwner = sharingInfo.IsOwner;
                    projectHeader.OwnerEmail = sharingInfo.OwnerEmail;
                    projectHeader.ContributorCount = sharingInfo.ContributorCount;
                }
                await _projectHeaderRepository.SaveProjectHeaderAsync(projectHeader);
            }
            else
            {
                projectHeader = await CreateAndSaveProjectHeaderAsync(project, sharingInfo);
            }

            return projectHeader;
        }

        private ProjectDistributionBoardNode GetDistributionBoardNode(IProject project)
        {
            // Follows the first child at each of two levels. First throws when a level is empty,
            // and the result is null when that node is not a ProjectDistributionBoardNode.
            return (project.ProjectRootNode.Children.First() as ProjectBuildingUnitNode).Children.First() as ProjectDistributionBoardNode;
        }

        /// <summary>
        /// Calls are compiled only when DEBUG is defined; in other builds they are removed together
        /// with their arguments.
        /// </summary>
        [Conditional("DEBUG")]
        private void DEBUG_PrintMultiOutgoings(IProject project, bool hasMultiOutgoingFeature = false)
        {
            // The empty catch below stops any exception in this debug walk from reaching the
            // caller.
            try
            {
                foreach (IDistributionRail distributionRail in ((IRailedBoard)GetDistributionBoardNode(project).DistributionBoard).DistributionRails)
                {
                    foreach (IRailProductGroup productGroup in distributionRail.RailProductsGroups)
                    {
                        // Whether a group counts as multi-outgoing is decided by its first rail
                        // product's product alone.
                        var hasMultiOutgoing = productGroup.RailProducts?.FirstOrDefault().Product?.IsMultiOutgoing == true;
                        if (hasMultiOutgoing && hasMultiOutgoingFeature)
                        {
                            var output = $"{productGroup.MarkingSort}{productGroup.MarkingNumber}";
                            var index = 0;
                            if (productGroup.OutgoingAppliances?.Any() == true)
                            {
                                foreach (var outgoing in productGroup.OutgoingAppliances)
                                {
                                    output = output + Environment.NewLine + $"\t" + $"index=[{index}] : appliance id= {outgoing.IdAppliance}, appliance text = {outgoing.ApplianceText}";
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Calls are compiled only when DEBUG_DEVELOPERS is defined.
        /// </summary>
        [Conditional("DEBUG_DEVELOPERS")]
        private void DebugOnly_WriteOpenFolderPath(string folderPath)
        {
            // Paths starting with /data/ count as on-device, and the command string is built only
            // for other paths.
            var isOnDevice = folderPath.StartsWith("/data/");
            var filePath = "\"" + folderPath + "/" + ConstantProjectFileName + "\"";

            if(!isOnDevice)
            {
                var openCommand = "open -a \"Firefox\" " + filePath;
            }
        }
    }
}
