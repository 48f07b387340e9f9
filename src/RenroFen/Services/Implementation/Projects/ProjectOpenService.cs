/*
 * Creates new projects and opens existing ones, turning a stored project and one of its
 * distribution board nodes into the ProjectModel that the current-project and project-state
 * services hold. New projects are built in memory, given a node tree that depends on whether the
 * market supports several distribution boards, opened through OpenProjectAsync and then saved.
 * Existing projects are checked against the application's structure version, stamped with the
 * running application version, migrated by the structure update service, and rebuilt from the
 * migrated tree when needed. Market flags decide the default main incoming device and the
 * country-specific setup of new projects and boards.
 */
using Acr.UserDialogs;
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Extensions;
using DataLayer.Portable.Infrastructure;
using DataLayer.Portable.Infrastructure.DistributionBoard;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Preferences;
using DataLayer.Storage.Catalog;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Models.MeterBoard;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.Services.Implementation.Projects
{
	public class ProjectOpenService : IProjectOpenService
	{
		/// <summary>
		/// Index of the rail that becomes the current rail for a new project when no meter board
		/// configuration was created.
		/// </summary>
		private const int ConstantProjectStartIndex = 0;
		/// <summary>
		/// Project names longer than this are cut down on every open.
		/// </summary>
		private const int ConstantProjectNameMaxLength = 50;

		private readonly ICurrentProjectService _currentProjectService;
		private readonly IProjectStateService _projectStateService;
		private readonly IProjectBoardService _projectBoardService;
		private readonly IProjectService _projectService;
		private readonly IDeviceLabelService _deviceLabelService;
		private readonly IDeviceIdService _deviceIdService;
		private readonly IProjectParametersService _projectParametersService;
		private readonly IProjectStructureUpdateService _projectStructureUpdateService;
		private readonly IUserDialogs _userDialogs;
		private readonly IMarketFeatureService _marketFeatureService;
		private readonly IEnclosureService _enclosureService;
		private readonly IOptionService _optionService;
		private readonly IProjectStructureTreeService _projectStructureTreeService;

		/// <summary>
		/// Builds the ProjectModel for a project and one board node; it is called again whenever
		/// the board node is replaced, so the model always wraps the node in use.
		/// </summary>
		private readonly IModelFactory<ProjectModel, IProject, ProjectDistributionBoardNode> _projectModelFactory;

		private readonly IProductRepository _productRepository;
		private readonly IPowerSourceRepository _powerSourceRepository;
		private readonly IMainIncomingDeviceOptionRepository _mainIncomingDeviceOptionRepository;
		private readonly ISurgeProtectionRepository _surgeProtectionRepository;
		private readonly ISurgeProtectionProductRepository _surgeProtectionProductRepository;
		private readonly IOptionRepository _optionRepository;
		private readonly IProjectRepository _projectRepository;
		private readonly IVisionCabinetProductRepository _visionCabinetProductRepository;
		private readonly IConsumerUnitProductRepository _consumerUnitProductRepository;

		public ProjectOpenService(
			ICurrentProjectService currentProjectService,
			IProjectService projectService,
			IProjectBoardService projectBoardService,
			IProjectStateService projectStateService,
			IProductRepository productRepository,
			IPowerSourceRepository powerSourceRepository,
			IMainIncomingDeviceOptionRepository mainIncomingDeviceOptionRepository,
			ISurgeProtectionRepository surgeProtectionRepository,
			ISurgeProtectionProductRepository surgeProtectionProductRepository,
			IModelFactory<ProjectModel, IProject, ProjectDistributionBoardNode> projectModelFactory,
			IDeviceLabelService deviceLabelService,
			IDeviceIdService deviceIdService,
			IProjectRepository projectRepository,
			IOptionService optionService,
			IProjectParametersService projectParametersService,
			IProjectStructureUpdateService projectStructureUpdateService,
			IMarketFeatureService marketFeatureService,
			IUserDialogs userDialogs,
			IOptionRepository optionRepository,
			IEnclosureService enclosureService,
			IVisionCabinetProductRepository visionCabinetProductRepository,
			IConsumerUnitProductRepository consumerUnitProductRepository,
			IProjectStructureTreeService projectStructureTreeService)
		{
			_currentProjectService = currentProjectService;
			_projectBoardService = projectBoardService;
			_projectStateService = projectStateService;

			_productRepository = productRepository;
			_powerSourceRepository = powerSourceRepository;
			_mainIncomingDeviceOptionRepository = mainIncomingDeviceOptionRepository;
			_surgeProtectionRepository = surgeProtectionRepository;
			_surgeProtectionProductRepository = surgeProtectionProductRepository;

			_projectModelFactory = projectModelFactory;

			_projectService = projectService;
			_deviceIdService = deviceIdService;
			_deviceLabelService = deviceLabelService;
			_projectParametersService = projectParametersService;
			_projectStructureUpdateService = projectStructureUpdateService;
			_projectRepository = projectRepository;
			_optionService = optionService;
			_marketFeatureService = marketFeatureService;
			_userDialogs = userDialogs;
			_optionRepository = optionRepository;
			_enclosureService = enclosureService;
			_visionCabinetProductRepository = visionCabinetProductRepository;
			_consumerUnitProductRepository = consumerUnitProductRepository;
			_projectStructureTreeService = projectStructureTreeService;
		}

		/// <summary>
		/// Returns true only when the project's structure version parses and every product it
		/// refers to exists in the catalog repositories. A single missing product makes the whole
		/// project unopenable.
		/// </summary>
		public bool CanOpenProjectAsync(IProject project)
		{
			// Stops at the first missing product. A null id skips its lookup, so a board with no
			// consumer unit or vision cabinet product still passes.
			bool CheckProducts(int? idProductForConsumerUnit, int? idProductForVisionCabinet, IEnumerable<IMaterial> materials)
			{
				if (idProductForConsumerUnit != null)
				{
					var consumerUnitProduct = _consumerUnitProductRepository.FindByIdProduct((int)idProductForConsumerUnit);
					if (consumerUnitProduct == null)
					{
						return false;
					}
				}

				if (idProductForVisionCabinet != null)
				{
					var visionCabinetProduct = _visionCabinetProductRepository.FindByIdProduct((int)idProductForVisionCabinet);
					if (visionCabinetProduct == null)
					{
						return false;
					}
				}

				foreach (var material in materials)
				{
					var productForMaterial = _productRepository.FindById(material.IdProduct);
					if (productForMaterial == null)
					{
						return false;
					}
				}

				return true;
			}

			// The null check comes first, so ProjectParameters is never read on a null project. An
			// unparsable structure version is treated the same as a missing project.
			if (project == null || !Version.TryParse(project.ProjectParameters.ProjectStructureVersion, out var versionProject))
			{
				return false;
			}

			// Structures older than 4.2.0 keep their products on the project itself. Newer ones
			// keep them per board, so every board returned for the project is checked.
			if (versionProject < ProjectStructureUpdateService.ConstantVersion420)
			{
				if (CheckProducts(project.IdProductForConsumerUnit, project.IdProductForVisionCabinet, project.Materials ?? Enumerable.Empty<IMaterial>()) == false)
				{
					return false;
				}
			}
			else
			{
				foreach (var board in _projectBoardService.GetBoards(project))
				{
					// A null board passes null ids and an empty material list, so it counts as
					// valid.
					if (CheckProducts(board?.IdProductForConsumerUnit, board?.IdProductForVisionCabinet, board?.Materials ?? Enumerable.Empty<IMaterial>()) == false)
					{
						return false;
					}
				}
			}

			return true;
		}

		/// <summary>
		/// Closes whatever project is open, then creates, opens and saves a new one that becomes
		/// the current project.
		/// </summary>
		public async Task<Guid> OpenNewProjectAsync(string projectName = null)
		{
			var project = await CreateAndOpenProjectAsync(projectName, true).ConfigureAwait(false);
			return project.Guid;
		}

		/// <summary>
		/// Creates and saves a new project without replacing the current one. The project still
		/// goes through OpenProjectAsync, but only its adjustments are applied.
		/// </summary>
		public async Task<Guid> CreateNewProject(string projectName)
		{
			var project = await CreateAndOpenProjectAsync(projectName, false).ConfigureAwait(false);
			return project.Guid;
		}

		/// <summary>
		/// Switches the current project to another board node of the project that is already open.
		/// Nothing happens, apart from a log entry, when no project is in state or when the given
		/// instance is not the one held in state.
		/// </summary>
		public async Task OpenProjectDistributionBoardNode(IProject project, ProjectDistributionBoardNode distributionBoardNode)
		{
			if (_projectStateService.Project == null)
			{
				Logger.AddLog($"{nameof(ProjectOpenService)}", $"You are trying to set a node but the state is not set.", true);
				return;
			}

			if (_projectStateService.Project != project)
			{
				Logger.AddLog($"{nameof(ProjectOpenService)}", $"You are trying to set a node for a different project than the one in state.", true);
				return;
			}

			ProjectModel projectModel = _projectModelFactory.CreateInstance(project, distributionBoardNode);
			// A missing main incoming device type is filled in before the model becomes current,
			// so the current project never starts with None.
			if (distributionBoardNode.DistributionBoard.MainIncomingDeviceType == MainIncomingDeviceType.None)
			{
				distributionBoardNode.DistributionBoard.MainIncomingDeviceType = UpdateMainIncomingDeviceTypeField(distributionBoardNode.DistributionBoard);
			}
			// The previous board's current project is closed before the new model is set.
			_currentProjectService.CloseProject();
			await _currentProjectService.SetCurrentProjectAsync(projectModel, distributionBoardNode).ConfigureAwait(false);
			// if Enclosure is not existing in enclosure repository (old projects), re compute it with potential default one.
			if (_enclosureService.HasEnclosureComputingService(distributionBoardNode) && _enclosureService.GetFirstEnclosureOf(distributionBoardNode) == null)
			{
				projectModel.DistributionBoard.ComputeEnclosureForOldProject(projectModel);
			}

			// When computing the enclosure did not create the tree model but the node has a root
			// tree node, the model is built here, so a node with a tree always ends with a tree
			// model.
			if (projectModel.RootTreeNodeModel == null && distributionBoardNode.RootTreeNode != null)
			{
				// explicitly create TreeNodeModel if not already done by computing
				var treeNodeModel = new TreeNodeModel(projectModel, distributionBoardNode.RootTreeNode, _productRepository, _currentProjectService, _projectService, _marketFeatureService, _projectStateService);
				projectModel.RootTreeNodeModel = treeNodeModel;
			}

		}

		/// <summary>
		/// Opens a project on its first distribution board node. New projects are registered and
		/// set up for their market. Existing ones are version-checked, migrated and then
		/// registered. With isNewCurrentProject false, neither state nor the current project is
		/// replaced.
		/// </summary>
		public async Task OpenProjectAsync(IProject project, bool isNewProject, bool replaceLastOnStack = false, bool isNewCurrentProject = true)
		{

			var distributionBoardNode = _projectStructureTreeService.GetFirstProjectDistributionBoardNode(project);
			if (distributionBoardNode == null)
			{
				// A project with no board node gets one created, so a model can always be built.
				distributionBoardNode = _projectBoardService.CreateBoard(project);
			}

			ProjectModel projectModel = _projectModelFactory.CreateInstance(project, distributionBoardNode);
			if (isNewProject)
			{
				if (isNewCurrentProject)
				{
					// project exists, signal open to state
					_projectStateService.OpenProject(project);
					// setup current project to display new project
					await _currentProjectService.SetCurrentProjectAsync(projectModel, distributionBoardNode).ConfigureAwait(false);

					// With a meter board, the current rail is the first rail of the selected
					// field, or null if there is none. Otherwise it is the first rail of the
					// board.
					if (_currentProjectService.IsMeterBoardConfigurationCreated)
					{
						var selected = projectModel.MeterBoardConfigurationModel.SelectedFieldModel;
						_currentProjectService.CurrentRail = selected?.Rails?.FirstOrDefault();
					}
					else
					{
						_currentProjectService.CurrentRail = projectModel.DistributionBoard.Rails[ConstantProjectStartIndex];
					}
				}
				else
				{
					// The project is not made current, but the current project service still
					// applies its adjustments to the model.
					await _currentProjectService.DoProjectAdjustmentsAsync(projectModel, distributionBoardNode, false).ConfigureAwait(false);
				}

				PrepareNewProjectBasedOnCountry(projectModel, false);
			}
			else
			{
				// event if usually computed at creation of project model, it should not be always the case
				if (project.OwnerUserProfile == null)
				{
					// in all cases, at least the creator has write rights, so use him if no field has been set before
					project.OwnerUserProfile = project.CreatorUserProfile;
				}

				// A project whose structure version is newer than the application's, or
				// unparsable, is refused with an alert. In that case nothing is registered in
				// state and nothing is stamped.
				if (!CheckProjectApplicationVersion(projectModel))
				{
					// don't load the project and return
					_userDialogs.Alert(string.Format(AppResources.ProjectVersionCheckErrorMessage, projectModel.Project.ProjectParameters.ApplicationVersion));
					return;
				}

				// The project is stamped with the running application version before migration.
				projectModel.Project.ProjectParameters.ApplicationVersion = _optionService.ApplicationVersion;
				if (projectModel.Project.UsageFigure == null)
				{
					// usage and figures are internal and now used anymore but still exists in project structure, so reset them on open
					projectModel.Project.UsageFigure = new UsageFigure();
				}

				// Version.Parse cannot throw here, because CheckProjectApplicationVersion has
				// already parsed the same string.
				var isUpdatingOld = Version.Parse(project.ProjectParameters.ProjectStructureVersion) < ProjectStructureUpdateService.ConstantVersion420;

				// Pre-4.2.0 structures keep their board on the project, newer ones on the node.
				// The default main incoming device type is filled in on whichever board will be
				// migrated.
				var board = isUpdatingOld ? project.DistributionBoard : distributionBoardNode.DistributionBoard;
				if (board.MainIncomingDeviceType == MainIncomingDeviceType.None)
				{
					board.MainIncomingDeviceType = UpdateMainIncomingDeviceTypeField(board);
				}

				// May rewrite the project structure. A null result means no update information is
				// returned.
				var result = _projectStructureUpdateService.CheckAndUpdateStructure(projectModel);

				// A migration to 4.2.0 or later builds a new node tree. The node and model are
				// therefore fetched again, so that state, the current project and the enclosure
				// check below all use the migrated references.
				if (isUpdatingOld && result != null && result.UpdatedVersion >= ProjectStructureUpdateService.ConstantVersion420)
				{
					// need to update reference
					distributionBoardNode = _projectStructureTreeService.GetFirstProjectDistributionBoardNode(project);
					projectModel = _projectModelFactory.CreateInstance(project, distributionBoardNode);
				}

				if (isNewCurrentProject)
				{
					// project exists, signal open to state
					_projectStateService.OpenProject(project);
					// In markets without multiple distribution boards, the state service tracks
					// the single board node directly.
					if (!_marketFeatureService.HasDistributionBoard)
					{
						_projectStateService.SetProjectDistributionBoardNode(distributionBoardNode);
					}
					await _currentProjectService.SetCurrentProjectAsync(projectModel, distributionBoardNode).ConfigureAwait(false);
				}
			}

			// if Enclosure is not existing in enclosure repository (old projects), re compute it with potential default one.
			if (_enclosureService.HasEnclosureComputingService(distributionBoardNode) && _enclosureService.GetFirstEnclosureOf(distributionBoardNode) == null)
			{
				// Runs for both new and existing projects, after the model is set current.
				projectModel.DistributionBoard.ComputeEnclosureForOldProject(projectModel);
			}

			//we can't use the UserBase length because of the user pattern (\[LNQ\]\d{4})
			if (project.Name.Length > ConstantProjectNameMaxLength)
			{
				// For example, a 60-character name keeps its first 50 characters. For new projects
				// this happens before the save in CreateAndOpenProjectAsync.
				project.Name = project.Name.Substring(0, ConstantProjectNameMaxLength);
			}
		}

		/// <summary>
		/// Only German projects get project-level defaults, and only when isBoardPreparationOnly is
		/// false. Other markets are left unchanged.
		/// </summary>
		public void PrepareNewProjectBasedOnCountry(ProjectModel projectModel, bool isBoardPreparationOnly = false)
		{
			if (_marketFeatureService.IsGermanMarket && !isBoardPreparationOnly)
			{
				PrepareNewGermanProject(projectModel);
			}
		}

		/// <summary>
		/// Polish and Swedish boards get a main incoming device and repositioned rails. Other
		/// markets get nothing.
		/// </summary>
		public async Task PrepareNewDistributionBoardNodeBasedOnCountryAsync(ProjectModel projectModel, ProjectDistributionBoardNode distributionBoardNode)
		{
			if (_marketFeatureService.IsPolishMarket)
			{
				await PrepareNewPolandDistributionBoardNodeAsync(projectModel, distributionBoardNode).ConfigureAwait(false);
			}
			else if (_marketFeatureService.IsSwedishMarket)
			{
				await PrepareNewSwedishDistributionBoardNodeAsync(projectModel, distributionBoardNode).ConfigureAwait(false);
			}
		}

		/// <summary>
		/// The order matters. Open projects are closed first, then the project is created, given
		/// its default fuse, opened and finally saved. Saving comes last, so the stored copy
		/// includes everything OpenProjectAsync changed, such as market defaults and the truncated
		/// name.
		/// </summary>
		async Task<IProject> CreateAndOpenProjectAsync(string projectName, bool isNewCurrentProject)
		{
			if (isNewCurrentProject && _currentProjectService.CurrentProjectModel != null)
			{
				_currentProjectService.CloseProject();
			}

			if (isNewCurrentProject && _projectStateService.Project != null)
			{
				_projectStateService.CloseProject();
				// Reached only when state still holds a project. It pauses an attached debugger
				// and has no effect when none is attached.
				if (Debugger.IsAttached)
				{
					Debugger.Break();
				}
			}

			var project = await CreateProjectAsync(projectName).ConfigureAwait(false);
			var distributionBoardNode = _projectStructureTreeService.GetFirstProjectDistributionBoardNode(project);
			// The node is null in multi-board markets, because the empty structure has no board
			// yet. OpenProjectAsync then creates one.
			if (distributionBoardNode != null && _enclosureService.HasEnclosureComputingService(distributionBoardNode))
			{
				// default fuse for new project with enclosure calculation
				var mainOption = _mainIncomingDeviceOptionRepository.FindDefaultOption();
				// The option id is cast directly, so option ids must match MainIncomingDeviceType
				// values.
				distributionBoardNode.DistributionBoard.MainIncomingDeviceType = (MainIncomingDeviceType)mainOption.Id;
			}

			if (!_optionService.IsFirstProjectCreated)
			{
				_optionService.IsFirstProjectCreated = true;
				// The flag is saved immediately, so it holds even if the open or save below fails.
				_optionService.Save();
			}

			await OpenProjectAsync(project, true, false, isNewCurrentProject).ConfigureAwait(false);
			await _projectRepository.SaveProjectAsync(project, null).ConfigureAwait(false);
			return project;
		}

		/// <summary>
		/// Builds an unsaved project with structure version "4.2.0" and a generated name when none
		/// is given, empty included.
		/// </summary>
		async Task<IProject> CreateProjectAsync(string projectName = null)
		{
			var id = _deviceIdService.GetDeviceId();
			var deviceLabel = _deviceLabelService.GetDeviceLabel();

			var projectParameters = _projectParametersService.GetProjectParameters();
			projectParameters.ProjectStructureVersion = "4.2.0";

			var project = new DataLayer.Storage.Installation.Project
			{
				CreationDate = DateTime.Now,
				Guid = Guid.NewGuid(),
				ModificationDate = DateTime.Now,
				CloudStatus = CloudStatusType.New,
				ProjectParameters = projectParameters,
				Name = string.IsNullOrEmpty(projectName) ? await _projectRepository.GetProjectNameAsync().ConfigureAwait(false) : projectName,
				DeviceId = id,
				DeviceLabel = deviceLabel,
				Client = new Client(),
				OtherMaterials = new List<IMaterial>(),
				LabelingTemplateType = _optionService.LabelingTemplatePreference,
				UsageFigure = new UsageFigure(),
			};

			// The root node must be assigned first, because the communication box initialisation
			// reads board nodes from this tree.
			project.ProjectRootNode = CreateEmptyProjectNodeStructure();
			_projectRepository.InitializeCommunicationBox(_projectStructureTreeService.GetProjectDistributionBoardNodes(project));
			_projectRepository.InitializeDocumentTypes(project, _marketFeatureService.HasDistributionBoard);
			_projectRepository.InitializePrintLogo(project);
			_projectRepository.InitializeLabelingCutMarkType(project);
			_projectRepository.InitializeEnclosureStrip(project);
			_projectRepository.InitializeModularStrip(project);
			_projectRepository.InitializeAreNotesRequired(project);
			_projectRepository.InitializeLabelingPaperType(project);
			_projectRepository.InitializeLayoutViews(project);

			// The creator and the owner both start as the authenticated user, which
			// OpenProjectAsync relies on when the owner is missing.
			project.CreatorUserProfile = _optionRepository.AuthenticatedUserProfile;
			project.OwnerUserProfile = _optionRepository.AuthenticatedUserProfile;

			return project;
		}

		/// <summary>
		/// In multi-board markets, builds a root with one empty building unit and a board counter
		/// of 0. Otherwise it builds root, building unit and a single board node with one empty
		/// rail of order 1 and a counter of 1.
		/// </summary>
		ProjectRootNode CreateEmptyProjectNodeStructure()
		{
			if (_marketFeatureService.HasDistributionBoard)
			{
				var emptyBuildingUnitNode = new ProjectBuildingUnitNode
				{
					Children = new List<ProjectNodeBase>(),
				};

				return new ProjectRootNode
				{
					BoardNameCounter = 0,
					Children = new List<ProjectNodeBase> { emptyBuildingUnitNode },
				};
			}

			var distributionBoard = new DataLayer.Storage.Installation.DistributionBoard
			{
				Name = AppResources.DistributionBoardSummaryScreenYourBoard,
				DistributionRails = new List<IDistributionRail>
				{
					new DistributionRail { Order = 1, Guid = Guid.NewGuid(), RailProductsGroups = new List<IRailProductGroup>() },
				},
			};

			var materials = new List<IMaterial>();

			var node = new ProjectDistributionBoardNode
			{
				DistributionBoard = distributionBoard,
				Materials = materials,
			};

			var projectBuildingUnitNode = new ProjectBuildingUnitNode
			{
				Children = new List<ProjectNodeBase> { node },
			};

			// Registers the single board node in state while the project is still being created.
			_projectStateService.SetProjectDistributionBoardNode(node);

			return new ProjectRootNode
			{
				BoardNameCounter = 1,
				Children = new List<ProjectNodeBase> { projectBuildingUnitNode },
			};
		}
		/// <summary>
		/// Keeps an existing type. Otherwise market checks run in order and the first match wins:
		/// German, Polish, Swedish, then French. For the French market, the type depends on whether
		/// the current main incoming device is a breaker. Any other market logs and falls back to
		/// the repository's default option.
		/// </summary>
		MainIncomingDeviceType UpdateMainIncomingDeviceTypeField(IDistributionBoard distributionBoard)
		{
			if (distributionBoard.MainIncomingDeviceType != MainIncomingDeviceType.None)
			{
				return distributionBoard.MainIncomingDeviceType;
			}

			if (_marketFeatureService.IsGermanMarket)
			{
				return MainIncomingDeviceType.NoMainIncoming;
			}

			if (_marketFeatureService.IsPolishMarket)
			{
				return MainIncomingDeviceType.BreakerC10045;
			}

			if (_marketFeatureService.IsSwedishMarket)
			{
				return MainIncomingDeviceType.BreakerC10045Sweden;
			}

			if (_marketFeatureService.IsFrenchMarket)
			{
				return distributionBoard.MainIncomingDevice.IsMainIncomingBreaker ? MainIncomingDeviceType.BreakerIC10045France : MainIncomingDeviceType.BreakerC10045;
			}

			Logger.AddLog($"{nameof(ProjectOpenService)}", $"Could not update the {nameof(MainIncomingDeviceType)}, using the default option as fallback.", true);
			return (MainIncomingDeviceType)_mainIncomingDeviceOptionRepository.FindDefaultOption().Id;
		}

		/// <summary>
		/// True only when both versions parse and the project's is not newer. For example, project
		/// 4.2.0 against application 4.3.0 passes, while 4.3.0 against 4.2.0 fails.
		/// </summary>
		bool CheckProjectApplicationVersion(ProjectModel project)
		{
			return
				Version.TryParse(project.Project.ProjectParameters.ProjectStructureVersion, out var projectStructureVersion)
				&& Version.TryParse(_optionService.ProjectStructureVersion, out var applicationStructureVersion) &&
				projectStructureVersion <= applicationStructureVersion;
		}

		/// <summary>
		/// Sets German print, labeling and strip defaults and replaces the document type list with
		/// a fixed set of six.
		/// </summary>
		void PrepareNewGermanProject(ProjectModel newProjectModel)
		{
			newProjectModel.Project.AreEnclosureStripsRequired = true;
			newProjectModel.Project.AreModularStripsRequired = true;
			newProjectModel.Project.AreNotesRequired = true;
			newProjectModel.Project.LabelingCutMarkType = LabelingCutMarkType.PrintEnclosureDimensions;
			newProjectModel.Project.IsCompleteWiringApplianceListMaterialPrinted = true;
			newProjectModel.Project.IsDistributionBoardMaterialPrinted = true;
			newProjectModel.Project.DocumentTypes = new List<DocumentType>
				{
					DocumentType.Cover, DocumentType.WiringDiagram, DocumentType.ManufacturerPlate, DocumentType.WarningLabel, DocumentType.MaterialOverview, DocumentType.Schematic
				};
		}

		/// <summary>
		/// Adds the default main incoming device to the first rail and derives the network from its
		/// poles: 2 gives OnePhase, 4 gives ThreePhase, and any other count leaves the enum's
		/// default. It then adds the fused product of the first matching surge protection,
		/// repositions every rail, and writes wizard settings matching the protection that was
		/// looked up.
		/// </summary>
		async Task PrepareNewPolandDistributionBoardNodeAsync(ProjectModel projectModel, ProjectDistributionBoardNode distributionBoardNode)
		{
			var mainIncomingDevice = await GetMainIncomingDeviceAsync().ConfigureAwait(false);
			await _projectService.SelectAndAddMainIncomingDeviceToFirstRailAsync(projectModel, mainIncomingDevice).ConfigureAwait(false);
			PowerNetworkType powerNetworkType = default(PowerNetworkType);
			switch (mainIncomingDevice.NumberPole)
			{
				case 2:
					powerNetworkType = PowerNetworkType.OnePhase;
					break;
				case 4:
					powerNetworkType = PowerNetworkType.ThreePhase;
					break;
			}

			ISurgeProtection equivalentSurgeProtection = new SurgeProtection
			{
				HasLightningProtectionSystem = true,
				HasSurgeProtectionUpstream = true,
				PowerLineType = PowerLineType.Aerial,
				PowerNetworkType = powerNetworkType
			};

			// standard element that only will differ from PowerLineType because of L / T1 mixt (only France and Poland)
			equivalentSurgeProtection = _surgeProtectionRepository.FindEquivalentSurgeProtections(equivalentSurgeProtection).FirstOrDefault();
			if (equivalentSurgeProtection != null)
			{
				// Only a product with a fuse is used. If no match is found at any step, the board
				// is left without surge protection devices.
				var product = _surgeProtectionProductRepository.FindProducts(equivalentSurgeProtection.Id).FirstOrDefault(p => p.HasFuse == true);
				if (product != null)
				{
					var surgeProtectionProduct = _surgeProtectionProductRepository.FindSurgeProtectionProduct(equivalentSurgeProtection.Id, product.Id);
					if (surgeProtectionProduct != null)
					{
						await _projectService.AddSurgeProtectionDevicesToFirstRailAsync(projectModel, product, surgeProtectionProduct.Quantity).ConfigureAwait(false);
						projectModel.DistributionBoard.SurgeProtectionProduct = surgeProtectionProduct;
					}
				}
			}

			// Positions are recomputed after the additions, so the devices sit side by side from
			// the rail start.
			foreach (var distributionRail in distributionBoardNode.DistributionBoard.DistributionRails)
			{
				UpdateProductsPositions(distributionRail);
			}

			distributionBoardNode.DistributionBoard.WizardSettings = new BoardWizardSettings
			{
				PolishSettings = new PolishBoardWizardSettings
				{
					HasLightningProtectionSystem = true,
					IsEconomicSolutionPreferred = false,
					HasT1BeforeSurgeProtectionDevice = true,
					PowerLineType = PowerLineType.Aerial
				}
			};
		}

		/// <summary>
		/// Same main incoming device setup as for Poland, without surge protection or wizard
		/// settings.
		/// </summary>
		async Task PrepareNewSwedishDistributionBoardNodeAsync(ProjectModel projectModel, ProjectDistributionBoardNode distributionBoardNode)
		{
			var mainIncomingDevice = await GetMainIncomingDeviceAsync().ConfigureAwait(false);
			await _projectService.SelectAndAddMainIncomingDeviceToFirstRailAsync(projectModel, mainIncomingDevice).ConfigureAwait(false);
			foreach (var distributionRail in distributionBoardNode.DistributionBoard.DistributionRails)
			{
				UpdateProductsPositions(distributionRail);
			}
		}

		/// <summary>
		/// Picks the product matching the default power source for the market's network type. The
		/// pole count uses the Swedish flag, the type comes from the default option, and the
		/// caliber is the nominal current truncated to an int.
		/// </summary>
		async Task<IProduct> GetMainIncomingDeviceAsync()
		{
			var powerSource = await _powerSourceRepository.GetDefaultPowerSourceAsync(_marketFeatureService.DefaultPowerNetworkType).ConfigureAwait(false);
			var mainOption = (MainIncomingDeviceType)_mainIncomingDeviceOptionRepository.FindDefaultOption().Id;
			var nbTabs = powerSource.PowerNetworkType.NumberOfProtectedPolesInMainIncomingDevice(_marketFeatureService.IsSwedishMarket);
			return _productRepository.GetMainIncomingDeviceWithCaliber(nbTabs, mainOption, (int)powerSource.NominalCurrent);
		}

		/// <summary>
		/// Lays groups end to end from position 0, using the first product of each group. Widths 2,
		/// 1 and 4 give positions 0, 2 and 3. Each group is expected to hold at least one product,
		/// since that product is dereferenced.
		/// </summary>
		void UpdateProductsPositions(IDistributionRail rail)
		{
			var railPosition = 0m;
			foreach (var railProductGroup in rail.RailProductsGroups)
			{
				var product = railProductGroup.RailProducts.FirstOrDefault();
				product.RailPosition = railPosition;
				railPosition += product.Product.ModuleWidth;
			}
		}
	}
}
