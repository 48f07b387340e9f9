/*
 * Drives the rail customization screen of a communication box, reusing the railed board base for
 * most behaviour. The constructor binds Rails to the box's rails, or to an empty collection when
 * the project has no box. ViewAppearing marks the box as used and redraws the vignette.
 * SetupCommands adds navigation to the complements screen. Any attempt to grow a rail is refused
 * with an alert. Renumbering gives each marking sort on the box rails its own sequence, skipping
 * numbers already used on the distribution board rails, and then lets the base class finish.
 */
using System.Windows.Input;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using DataLayer.Portable.Infrastructure;
using MvvmCross.Commands;
using MvvmCross.Logging;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Parameters;
using RenroFen.Services;

namespace RenroFen.ViewModels.Projects.DistributionBoard
{
    public class CommunicationBoxMainCustomizationViewModel : BaseRailedBoardMainViewModel
    {
        private ICommand _goToComplementsCommand;

        public CommunicationBoxMainCustomizationViewModel(IMvxLogProvider logProvider, ICurrentProjectService currentProjectService, IProjectService projectService, 
            IMvxNavigationService navigationService, IUserDialogs userDialogs, IRailProductGroupFactory railProductGroupFactory, IProductRepository productRepository,
            IApplianceRepository applianceRepository, IOptionService optionService, IProjectExportService projectExportService, IDistributionRailFactory distributionRailFactory, 
            IAutomaticMarkingService automaticMarkingService, IEnclosureService enclosureService, IModelFactory<DistributionRailModel, IDistributionRail> distributionRailModelFactory,
            IModelFactory<RailProductGroupModel, IRailProductGroup> railProductGroupModelFactory, IProductGuideNodeRepository productGuideNodeRepository, 
            IAnalyticsService analyticsService, IMarketFeatureService marketFeatureService, IDataFolderPath dataFolderPath, 
            IProjectStateService projectStateService, IProjectBoardNodeService projectBoardNodeService) 
            : base(logProvider, currentProjectService, projectService, navigationService, userDialogs, railProductGroupFactory, productRepository,
            applianceRepository, optionService, projectExportService, distributionRailFactory, automaticMarkingService, enclosureService, distributionRailModelFactory, railProductGroupModelFactory,
            productGuideNodeRepository, analyticsService, marketFeatureService, dataFolderPath, projectStateService, projectBoardNodeService)
        {
            // ProjectData must already be available here, since the rails are chosen during
            // construction.
            Rails = ProjectData.CommunicationBox != null ? ProjectData.CommunicationBox.Rails : new MvxObservableCollection<DistributionRailModel>();
        }

        #region ViewModel Bindable properties
        /// <summary>
        /// Rails on this screen can never be removed by the user.
        /// </summary>
        public override bool IsCurrentRailRemovable => false;

        public ICommand GoToComplementsCommand
        {
            get => _goToComplementsCommand;
            set => SetProperty(ref _goToComplementsCommand, value);
        }
        #endregion

        protected override ProductGuideNodeType ProductGuideNodeType => ProductGuideNodeType.CommunicationBox;

        #region ViewModel LifeCycle
        public override void ViewAppearing()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppearing();

            // The flag is set again on every appearance, not just the first.
            CurrentProjectService.IsCommunicationBoxUsed = true;

            ReloadVignetteSvg();
        }

        public override void ViewAppeared()
        {
            if (IsClosed)
            {
                return;
            }

            base.ViewAppeared();

            AnalyticsService.TrackEvent("CommunicationBox");
        }
        #endregion

        protected override void SetupCommands()
        {
            // The complements command is created before the base commands are set up.
            GoToComplementsCommand = new MvxAsyncCommand(GoToComplementsAsync);
            base.SetupCommands();
        }

        protected override async Task MarkingRenumberAsync()
        {
            // The event carries a "Renumber" key with an empty value.
            AnalyticsService.TrackEvent("CommunicationBox", new Dictionary<string, string> {{ "Renumber", string.Empty } });

            Dictionary<string, int> markingSorts = new Dictionary<string, int>();

            #region Get all markingSorts from the distribution board rails
            // Groups the distribution board's rail product groups by marking sort; for example
            // groups of sort "Q" numbered 1, 2 and 4 give "Q" → [1, 2, 4]. The values are deferred
            // Select sequences, read when enumerated.
            Dictionary<string, IEnumerable<int>> distributionBoardmarkingSorts = CurrentProjectService.DistributionRails
                .SelectMany(distributionRail => distributionRail.RailProductsGroups)
                .Where(railProductGroupModel => railProductGroupModel.MarkingSort != null)
                .GroupBy(railProductGroupModel => railProductGroupModel.MarkingSort)
                .ToDictionary(railProductGroupModelGroups => railProductGroupModelGroups.Key,
                    railProductGroupModelGroups => railProductGroupModelGroups.Select(e => e.MarkingNumber));
            #endregion
            // The walking direction decides which box rail receives the lowest numbers: first to
            // last for InProgressive, last to first otherwise. markingSorts is shared across rails
            // so numbering continues from one rail to the next.
            if (OptionService.MarkingDirectionType == MarkingDirectionType.InProgressive)
            {
                for (int i = 0; i < CurrentProjectService.CommunicationBoxRails.Count; i++)
                {
                    LookThoughTheBoardAndRenumberMarkings(CurrentProjectService.CommunicationBoxRails[i], markingSorts, distributionBoardmarkingSorts);
                }
            }
            else
            {
                
                for (int i = CurrentProjectService.CommunicationBoxRails.Count - 1; i > -1; i--)
                {
                    LookThoughTheBoardAndRenumberMarkings(CurrentProjectService.CommunicationBoxRails[i], markingSorts, distributionBoardmarkingSorts);
                }
            }

            // The base renumbering runs only after the box rails have been renumbered here.
            await base.MarkingRenumberAsync();
        }

        protected async Task GoToComplementsAsync()
        {
            // This assumes ProjectData.CommunicationBox is set, since its material's product is
            // read directly.
            await NavigationService.Navigate<CommunicationBoxComplementsViewModel, CommunicationBoxComplementsParameter>(new CommunicationBoxComplementsParameter
            {
                DistributionBoardNode = ProjectStateService.DistributionBoardNode,
                CommunicationBox = ProjectData.CommunicationBox.Material.Product
            });
        }

        /// <summary>
        /// Always refuses, whatever the arguments: it shows the rail-limit alert, clears the
        /// pending product and current group, and returns false.
        /// </summary>
        protected override async Task<bool> ConfirmBiggerRailAsync(RailProductGroupModel productModelToAdd, bool canConfirmNewRail, string enforcedMarkingsort = null)
        {
            await UserDialogs.AlertAsync(Message.Portable.Resources.AppResources.CommunicationBoxScreenLabelRailsLimit);

            ProductToAdd = null;
            CurrentRailProductGroup = null;

            return false;
        }

        /// <summary>
        /// Numbers, in rail order, each group on one rail that has a marking sort; markingSorts
        /// keeps the last number handed out per sort, and board numbers are skipped only for sorts
        /// the board already uses.
        /// </summary>
        private void LookThoughTheBoardAndRenumberMarkings(DistributionRailModel distributionRailModel, Dictionary<string, int> markingSorts, Dictionary<string, IEnumerable<int>> distributionBoardmarkingSorts)
        {
            // A rail without groups leaves markingSorts untouched.
            if (!distributionRailModel.RailProductsGroups.Any())
            {
                return;
            }
            foreach (RailProductGroupModel railProductGroupModel in distributionRailModel.RailProductsGroups.Where(railProductGroupModel => railProductGroupModel.MarkingSort != null))
            {
                //we check if the marking sort is already used in the distribution board
                if (distributionBoardmarkingSorts.TryGetValue(railProductGroupModel.MarkingSort, out IEnumerable<int> markingNumbers))
                {
                    // If the sort exists on the board but has no numbers, this group's current
                    // number is left as is.
                    if (markingNumbers.Any())
                    {
                        if (!markingSorts.Keys.Contains(railProductGroupModel.MarkingSort))
                        {
                            // First use of a sort on the box takes the lowest number free on the
                            // board, e.g. board [1, 2, 4] gives 3.
                            int firstMarkingNumber = 1;
                            firstMarkingNumber = FindNextMarkingNumber(markingNumbers, firstMarkingNumber);
                            markingSorts.Add(railProductGroupModel.MarkingSort, firstMarkingNumber);
                            railProductGroupModel.MarkingNumber = firstMarkingNumber;
                        }
                        else
                        {
                            // Continues from the last number given and skips board numbers; with
                            // last 3 and board [1, 2, 4], 4 is taken so this gives 5.
                            int nextMarkingNumber = markingSorts.FirstOrDefault(kvp => kvp.Key == railProductGroupModel.MarkingSort).Value + 1;
                            nextMarkingNumber = FindNextMarkingNumber(markingNumbers, nextMarkingNumber);
                            markingSorts[railProductGroupModel.MarkingSort] = nextMarkingNumber;
                            railProductGroupModel.MarkingNumber = nextMarkingNumber;
                        }
                    }
                }
                else
                {
                    // Sorts the board does not use are numbered plainly 1, 2, 3… across the box
                    // rails.
                    if (!markingSorts.Keys.Contains(railProductGroupModel.MarkingSort))
                    {
                        markingSorts.Add(railProductGroupModel.MarkingSort, 1);
                        railProductGroupModel.MarkingNumber = 1;
                    }
                    else
                    {
                        int nextMarkingNumber = markingSorts.FirstOrDefault(kvp => kvp.Key == railProductGroupModel.MarkingSort).Value + 1;
                        markingSorts[railProductGroupModel.MarkingSort] = nextMarkingNumber;
                        railProductGroupModel.MarkingNumber = nextMarkingNumber;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the smallest number at or above newMarkingNumber that is absent from
        /// markingNumbers; a null list returns the start unchanged.
        /// </summary>
        private int FindNextMarkingNumber(IEnumerable<int> markingNumbers, int newMarkingNumber)
        {
            if (markingNumbers != null)
            {
                int firstMarkingNumber = newMarkingNumber;
                // Walks the taken numbers at or above the start in ascending order, bumping the
                // candidate while each one equals it; from start 1 over [1, 2, 4], 1 and 2 match
                // and 4 ≠ 3 stops with 3.
                foreach (int markingNumber in markingNumbers.Where(mn => mn >= firstMarkingNumber).OrderBy(mn => mn))
                {
                    if (newMarkingNumber != markingNumber)
                    {
                        // The first gap ends the search; a duplicate such as [2, 2] from 2 also
                        // stops here, after reaching 3.
                        break;
                    }
                    newMarkingNumber++;
                }
            }

            return newMarkingNumber;
        }
    }
}
