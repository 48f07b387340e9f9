/*
 * A wizard step that collects a construction site state and a construction site type for the
 * project's building unit node. Each time the view appears, LoadItems rebuilds Items from the
 * node's current values: a state section with New and Used radios, then a type section with two
 * type radios. The market flag decides the display order and which option is the default.
 * SelectionChanged keeps the selection single-choice within each group independently. NextCommand
 * checks that each group has exactly one selection, writes both selections back into the node
 * through UpdateProject, and then closes the step.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Installation.WiringAccessories;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Results;
using RenroFen.Services;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Message.Portable.Resources;
using RenroFen.Extensions;
using RenroFen.ViewModels.Items;

namespace RenroFen.ViewModels.Projects.WiringAccessories.Wizard
{
    public class ConstructionSiteViewModel : BaseViewModelResult<EmptyResult>
    {
        private readonly IMarketFeatureService _marketFeatureService;
        private readonly IProjectStructureTreeService _projectStructureTreeService;
        private readonly IProjectStateService _projectStateService;

        private ObservableCollection<MvxNotifyPropertyChanged> _items;

        private MvxAsyncCommand _nextCommand;

        public ConstructionSiteViewModel(
            IMvxNavigationService navigationService,
            IUserDialogs userDialogs,
            IAnalyticsService analyticsService,
            IMarketFeatureService marketFeatureService,
            IProjectStructureTreeService projectStructureTreeService,
            IProjectStateService projectStateService) : base(navigationService, userDialogs, analyticsService)
        {
            _marketFeatureService = marketFeatureService;
            _projectStructureTreeService = projectStructureTreeService;
            _projectStateService = projectStateService;
        }

        public ObservableCollection<MvxNotifyPropertyChanged> Items
        {
            get => _items;
            set => SetProperty(ref _items, value);
        }

        /// <summary>
        /// Created lazily on first access and reused afterwards.
        /// </summary>
        public ICommand NextCommand => _nextCommand ?? (_nextCommand = new MvxAsyncCommand(OnNextAsync));

        public override void ViewAppearing()
        {
            // Rebuilding on every appearance reloads the node's stored values, so any selection
            // that was never saved is discarded.
            LoadItems();
            base.ViewAppearing();
        }

        public void LoadItems()
        {
            Items = new ObservableCollection<MvxNotifyPropertyChanged>();

            AddStates();
            AddTypes();
        }

        public bool CanGoNext()
        {
            // Both groups need exactly one selected radio. A count of zero or of two blocks the
            // Next command.
            return Items.OfType<ConstructionSiteTypeItemViewModel>().Count(radio => radio.IsSelected) == 1
                   && Items.OfType<ConstructionSiteStateItemViewModel>().Count(radio => radio.IsSelected) == 1;
        }

        public void SelectionChanged(MvxNotifyPropertyChanged selectedItem)
        {
            OnItemSelectedAsync(selectedItem);
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            AnalyticsService.TrackEvent("ConstructionSite");
        }

        public void UpdateProject()
        {
            // The node is looked up again here, so the selections are written to whichever node
            // the project currently resolves to.
            var projectBuildingUnit = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project);
            
            // Only selected radios are written. Radios of any other kind fall through the switch
            // and leave the node unchanged.
            foreach (var radioItem in Items.OfType<GenericRadioItemViewModel>().Where(radio => radio.IsSelected))
            {
                switch (radioItem)
                {
                    case ConstructionSiteTypeItemViewModel constructionSiteTypeItemViewModel:
                        projectBuildingUnit.ConstructionSiteType = constructionSiteTypeItemViewModel.ConstructionSiteType;
                        break;
                    case ConstructionSiteStateItemViewModel constructionSiteStateItemViewModel:
                        projectBuildingUnit.ConstructionSiteState = constructionSiteStateItemViewModel.ConstructionSiteState;
                        break;
                }
            }
        }

        private void OnItemSelectedAsync(MvxNotifyPropertyChanged item)
        {
            switch (item)
            {
                case ConstructionSiteStateItemViewModel constructionSiteStateItemViewModel:
                    // Tapping the state that is already selected changes nothing. Otherwise every
                    // state is cleared and the tapped one is selected, and the type group is left
                    // untouched.
                    if (constructionSiteStateItemViewModel.IsSelected)
                    {
                        return;
                    }

                    Items.OfType<ConstructionSiteStateItemViewModel>()
                        .ForEach(constructionSiteStateItemViewModel =>
                        {
                            constructionSiteStateItemViewModel.IsSelected = false;
                        });

                    constructionSiteStateItemViewModel.IsSelected = true;
                    break;
                case ConstructionSiteTypeItemViewModel constructionSiteTypeItemViewModel:
                    // Same single-choice handling as the state group, applied only to the type
                    // radios.
                    if (constructionSiteTypeItemViewModel.IsSelected)
                    {
                        return;
                    }

                    Items.OfType<ConstructionSiteTypeItemViewModel>()
                        .ForEach(constructionSiteTypeItemViewModel =>
                        {
                            constructionSiteTypeItemViewModel.IsSelected = false;
                        });

                    constructionSiteTypeItemViewModel.IsSelected = true;
                    break;
            }
        }

        private void AddStates()
        {
            var selectedConstructionSiteState = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).ConstructionSiteState;

            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.ConstructionSiteState
            });

            // A stored New or Used value selects the matching radio in both branches. The flag
            // only decides the default for NotSelected: New on the flagged market and Used
            // otherwise. For example, NotSelected on an unflagged market preselects Used.
            if (_marketFeatureService.IsGermanMarket)
            {
                Items.Add(new ConstructionSiteStateItemViewModel
                {
                    ConstructionSiteState = ConstructionSiteState.New,
                    Label = AppResources.ConstructionSiteStateNew,
                    IsSelected = selectedConstructionSiteState == ConstructionSiteState.New ||
                                 selectedConstructionSiteState == ConstructionSiteState.NotSelected
                });
                Items.Add(new ConstructionSiteStateItemViewModel
                {
                    ConstructionSiteState = ConstructionSiteState.Used,
                    Label = AppResources.ConstructionSiteStateUsed,
                    IsSelected = selectedConstructionSiteState == ConstructionSiteState.Used
                });
            }
            else
            {
                Items.Add(new ConstructionSiteStateItemViewModel
                {
                    ConstructionSiteState = ConstructionSiteState.New,
                    Label = AppResources.ConstructionSiteStateNew,
                    IsSelected = selectedConstructionSiteState == ConstructionSiteState.New
                });
                Items.Add(new ConstructionSiteStateItemViewModel
                {
                    ConstructionSiteState = ConstructionSiteState.Used,
                    Label = AppResources.ConstructionSiteStateUsed,
                    IsSelected = selectedConstructionSiteState == ConstructionSiteState.Used ||
                                 selectedConstructionSiteState == ConstructionSiteState.NotSelected
                });
            }
        }

        private void AddTypes()
        {
            Items.Add(new GenericSectionItemViewModel
            {
                Title = AppResources.ConstructionSiteType
            });

            var selectedConstructionSiteType = _projectStructureTreeService.GetProjectBuildingUnitNode(_projectStateService.Project).ConstructionSiteType;
            // Any stored type other than NewConstruction, including an unset one, preselects
            // BuildingConstruction.
            var isSelectedNewConstructionSiteType = selectedConstructionSiteType == ConstructionSiteType.NewConstruction;

            // Here the flag changes only the display order: BuildingConstruction is listed first
            // on the flagged market, and NewConstruction first otherwise.
            if (_marketFeatureService.IsGermanMarket)
            {
                Items.Add(new ConstructionSiteTypeItemViewModel(ConstructionSiteType.BuildingConstruction)
                {
                    IsSelected = !isSelectedNewConstructionSiteType
                });
                Items.Add(new ConstructionSiteTypeItemViewModel(ConstructionSiteType.NewConstruction)
                {
                    IsSelected = isSelectedNewConstructionSiteType
                });
            }
            else
            {
                Items.Add(new ConstructionSiteTypeItemViewModel(ConstructionSiteType.NewConstruction)
                {
                    IsSelected = isSelectedNewConstructionSiteType
                });
                Items.Add(new ConstructionSiteTypeItemViewModel(ConstructionSiteType.BuildingConstruction)
                {
                    IsSelected = !isSelectedNewConstructionSiteType
                });
            }
        }

        private async Task OnNextAsync()
        {
            if (!CanGoNext())
            {
                return;
            }

            // The node is updated before closing, so it already holds the selections when the
            // caller resumes.
            UpdateProject();

            _ = await NavigationService.Close(this);
        }
    }
}
