/*
 * Runs a four-step wizard that collects site, room, home appliance and heating and hot water
 * choices, then writes them into the current project and saves it. InitializeWizardAsync builds
 * one view model per step, and every later call works on those instances. The private _wizardState
 * decides which view model handles validation, selection and display. UpdateWizard copies the
 * active step's items into the shared Items collection that the wizard presents. TerminateAsync
 * pushes each step's data into the project, recalculates every room's wiring accessories and
 * saves.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;
using MvvmCross;
using MvvmCross.ViewModels;
using RenroFen.Attributes;
using RenroFen.Messages;
using RenroFen.Models;
using RenroFen.Services;
using RenroFen.ViewModels.Projects;
using RenroFen.ViewModels.Projects.WiringAccessories.Wizard;

namespace RenroFen.Logic
{
    /// <summary>
    /// Four-step wiring accessories wizard: site, rooms, home appliances, heating and hot water.
    /// </summary>
    public class WiringAccessoriesWizardLogic : IWizardLogic
    {
        /// <summary>
        /// These five services are used only in TerminateAsync, where the project held by the state
        /// service is read, updated room by room and saved.
        /// </summary>
        private readonly IProjectService _projectService;

        private readonly IProjectStateService _projectStateService;

        private readonly IWiringAccessoriesService _wiringAccessoriesService;

        private readonly IProjectRoomService _projectRoomService;

        private readonly IProjectStructureTreeService _projectStructureTreeService;

        /// <summary>
        /// Every dispatch in the class keys on this value. The step view model fields below stay
        /// null until InitializeWizardAsync runs, so no other method may be called before it.
        /// </summary>
        private WizardState _wizardState;
        private ConstructionSiteViewModel _constructionSiteViewModel;
        private RoomsViewModel _roomsViewModel;
        private HomeAppliancesViewModel _homeApplianceViewModel;
        private HeatingHotWaterAppliancesViewModel _heatingHotWaterAppliancesViewModel;

        /// <summary>
        /// The collection instance is never replaced. Each step change clears it and refills it
        /// with the active step's items, so bindings to it stay valid.
        /// </summary>
        public MvxObservableCollection<MvxNotifyPropertyChanged> Items { get; } = new MvxObservableCollection<MvxNotifyPropertyChanged>();

        public WiringAccessoriesWizardLogic(
            IProjectService projectService,
            IProjectRoomService projectRoomService,
            IProjectStructureTreeService projectStructureTreeService,
            IProjectStateService projectStateService,
            IWiringAccessoriesService wiringAccessoriesService)
        {
            this._projectService = projectService;
            this._projectStateService = projectStateService;
            this._wiringAccessoriesService = wiringAccessoriesService;
            this._projectRoomService = projectRoomService;
            this._projectStructureTreeService = projectStructureTreeService;
        }

        /// <summary>
        /// These flags are written only by UpdateWizard, so they reflect the state as of the last
        /// successful step change.
        /// </summary>
        public bool CanGoNext { get; private set; }

        public bool CanGoPrevious { get; private set; }

        public bool CanTerminate { get; private set; }

        public string Title { get; protected set; }

        /// <summary>
        /// This is read only when Step3 is shown, to raise the scroll-to-top interaction.
        /// </summary>
        public WizardViewModel ParentViewModel { get; set; }

        /// <summary>
        /// Starting at Step1 means the New state is reached only when a caller passes it to
        /// InitializeWizardAsync.
        /// </summary>
        public async Task InitializeAsync()
        {
            await this.InitializeWizardAsync(WizardState.Step1);
        }

        /// <summary>
        /// Builds all four step view models before setting the state, because UpdateWizard copies
        /// their Items.
        /// </summary>
        public async Task InitializeWizardAsync(WizardState initialWizardState)
        {
            // Step 1 loads its items synchronously, while the other three are awaited one after
            // another in step order.
            this._constructionSiteViewModel = Mvx.IoCProvider.IoCConstruct<ConstructionSiteViewModel>();
            this._constructionSiteViewModel.LoadItems();

            this._roomsViewModel = Mvx.IoCProvider.IoCConstruct<RoomsViewModel>();
            await this._roomsViewModel.InitializeAsync();

            this._homeApplianceViewModel = Mvx.IoCProvider.IoCConstruct<HomeAppliancesViewModel>();
            await this._homeApplianceViewModel.Initialize();

            this._heatingHotWaterAppliancesViewModel = Mvx.IoCProvider.IoCConstruct<HeatingHotWaterAppliancesViewModel>();
            await this._heatingHotWaterAppliancesViewModel.Initialize();

            // The state is assigned only after all four view models exist, because UpdateWizard
            // and later navigation dereference them.
            this._wizardState = initialWizardState;
            this.UpdateWizard();
        }

        public async Task<bool> GoNextAsync()
        {
            var result = false;

            // This comparison relies on the enum order. Completed or any later value returns false
            // and leaves the state and Items unchanged.
            if (this._wizardState >= WizardState.Completed)
            {
                return result;
            }

            // At Step4 no case matches, so result stays false and the wizard stays on Step4.
            switch (this._wizardState)
            {
                case WizardState.New:
                case WizardState.Step1:
                    // New is treated as Step1; steps 1 and 2 only advance when their view model
                    // validates, while step 3 always advances.
                    result = this._constructionSiteViewModel.CanGoNext();
                    if (result)
                    {
                        this._wizardState = WizardState.Step2;
                    }

                    break;
                case WizardState.Step2:
                    result = await this._roomsViewModel.CanGoNextAsync();
                    if (result)
                    {
                        this._wizardState = WizardState.Step3;
                    }

                    break;
                case WizardState.Step3:
                    result = true;
                    this._wizardState = WizardState.Step4;
                    break;
            }

            // When validation fails, UpdateWizard is skipped, so the Title and Items of the
            // current step remain on screen.
            if (result)
            {
                this.UpdateWizard();
            }

            return result;
        }

        public Task<bool> GoPreviousAsync()
        {
            // Going back is only allowed past Step3, as set in UpdateWizard, so steps 1 to 3
            // cannot return.
            var result = this.CanGoPrevious;

            if (result)
            {
                // Relies on the WizardState values being consecutive.
                this._wizardState--;
                // For example, moving from Step4 back to Step3 makes UpdateWizard set
                // CanGoPrevious to false, because Step3 is not greater than Step3, and raises step
                // 3's scroll-to-top again.
                this.UpdateWizard();
            }

            return Task.FromResult(result);
        }

        /// <summary>
        /// A selection goes only to the view model that owns the current step. In New, Completed or
        /// any other state, the selection is ignored.
        /// </summary>
        public void SelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            switch (this._wizardState)
            {
                case WizardState.Step1:
                    this._constructionSiteViewModel.SelectionChanged(selectedItem);
                    break;
                case WizardState.Step2:
                    this._roomsViewModel.SelectionChanged(selectedItem);
                    break;
                case WizardState.Step3:
                    this._homeApplianceViewModel.SelectionChanged(selectedItem);
                    break;
                case WizardState.Step4:
                    this._heatingHotWaterAppliancesViewModel.SelectionChanged(selectedItem);
                    break;
            }
        }

        /// <summary>
        /// Returns true once the save completes. An exception from any awaited call propagates to
        /// the caller, and the project is not saved.
        /// </summary>
        public async Task<bool> TerminateAsync()
        {
            // Every step writes into the project before rooms are recomputed and the project is
            // saved.
            this._constructionSiteViewModel.UpdateProject();
            this._homeApplianceViewModel.UpdateProject();
            this._heatingHotWaterAppliancesViewModel.UpdateProject();
            this._roomsViewModel.Terminate();

            // Both repositories are resolved from the container on each call rather than injected.
            // The visibility list is materialised once so the same list goes to every room.
            var comfortLevelItemQuantityLocationRepository = Mvx.IoCProvider.Resolve<IComfortLevelItemQuantityLocationRepository>();
            var wiringAccessoriesItemVisibilities = (await Mvx.IoCProvider.Resolve<IWiringAccessoriesItemVisibilityRepository>().GetAllAsync()).ToList();

            // The comfort level is read from the building unit node after the step view models
            // have updated the project.
            var projectBuildingUnitNode = this._projectStructureTreeService.GetProjectBuildingUnitNode(this._projectStateService.Project);
            // With no comfort level set, GetValueOrDefault passes 0.
            var comfortLevelItemQuantityLocationForComfortLevel = comfortLevelItemQuantityLocationRepository.GetItemsForComfortLevel(projectBuildingUnitNode.WiringAccessoriesWizard.IdComfortLevel.GetValueOrDefault());
            var wiringAccessoriesOptions = projectBuildingUnitNode.WiringAccessoriesOptions;

            // The Where filter is lazy and is evaluated inside UpdateRoom. For example, a room
            // with IdLocation 3 receives only the entries whose IdLocation is 3, and none if no
            // entry matches.
            foreach (var room in this._projectRoomService.GetRooms(this._projectStateService.Project))
            {
                // Each room gets only the comfort level quantities for its own location.
                var comfortLevelItemQuantityLocationForComfortLevelInLocation = comfortLevelItemQuantityLocationForComfortLevel
                    .Where(item => item.IdLocation == room.IdLocation);

                this._wiringAccessoriesService.UpdateRoom(room, comfortLevelItemQuantityLocationForComfortLevelInLocation, wiringAccessoriesOptions, wiringAccessoriesItemVisibilities);
            }

            // The save happens only after every room has been updated, so the stored project
            // contains all recalculated rooms.
            await this._projectService.SaveProjectAsync(this._projectStateService.Project);

            return true;
        }

        /// <summary>
        /// Recomputes navigation flags and then swaps Items over to the current step's list.
        /// </summary>
        private void UpdateWizard()
        {
            // For example, at Step2 only CanGoNext is true. At Step4 all three flags are true.
            this.CanGoNext = (this._wizardState < WizardState.Completed) ? true : false;
            this.CanGoPrevious = (this._wizardState > WizardState.Step3) ? true : false;
            this.CanTerminate = this._wizardState == WizardState.Step4;

            // Completed and any other state match no case, so Title and Items keep their previous
            // values.
            switch (this._wizardState)
            {
                case WizardState.New:
                case WizardState.Step1:
                    this.UpdateWizardToStep1();
                    break;
                case WizardState.Step2:
                    this.UpdateWizardToStep2();
                    break;
                case WizardState.Step3:
                    this.UpdateWizardToStep3();
                    break;
                case WizardState.Step4:
                    this.UpdateWizardToStep4();
                    break;
            }
        }

        private void UpdateWizardToStep1()
        {
            this.Title = AppResources.WizardTitleStep1;

            // Clearing first stops items from earlier steps accumulating. Only the wizard's own
            // collection is modified, and the step view model's list is only read.
            this.Items.Clear();
            this.Items.AddRange(this._constructionSiteViewModel.Items);
        }

        private void UpdateWizardToStep2()
        {
            this.Title = AppResources.WizardTitleStep2;

            this.Items.Clear();
            this.Items.AddRange(this._roomsViewModel.Items);
        }

        private void UpdateWizardToStep3()
        {
            this.Title = AppResources.WizardTitleStep3;
            // Step 3 scrolls to the top; ParentViewModel must be set before this step is reached.
            this.ParentViewModel.ScrollToTopInteraction.Raise();

            this.Items.Clear();
            this.Items.AddRange(this._homeApplianceViewModel.Items);
        }

        private void UpdateWizardToStep4()
        {
            this.Title = AppResources.WizardTitleStep4;

            this.Items.Clear();
            // Step4 is the only state with CanTerminate set, so these items are the ones on screen
            // when TerminateAsync is expected to run.
            this.Items.AddRange(this._heatingHotWaterAppliancesViewModel.Items);
        }
    }
}
