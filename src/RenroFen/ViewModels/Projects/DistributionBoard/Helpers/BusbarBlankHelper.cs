/*
 * Fills the empty half-module slots on a board's distribution rails with busbar blank products,
 * and can turn those blanks back into empty slots. Filling runs only when some rail has an empty
 * group and the user confirms the dialog. It then collects each rail's empty positions, splits
 * them into runs spaced 8.75 apart, loads a one-module and a one-and-a-half-module blank into
 * shared fields, and inserts blanks into each run. The project is saved only if a run was filled.
 * Removal swaps each blank for empty groups, reorders positions on every rail, then saves.
 */
using Acr.UserDialogs;
using DataLayer.Portable.Catalog;
using DataLayer.Storage.Installation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Models;
using RenroFen.Models.Factory;
using RenroFen.Services;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;

namespace RenroFen.ViewModels.Projects.DistributionBoard.Helpers
{
    public class BusbarBlankHelper
    {
        private readonly ProjectModel _projectModel;
        private readonly IProjectService _projectService;
        private readonly IUserDialogs _userDialogs;
        private readonly IAutomaticMarkingService _automarkingservice;
        private readonly IProductRepository _productRepository;
        private readonly RailProductGroupFactory _railProductGroupFactory;
        private readonly RailProductGroupModelFactory _railProductGroupModelFactory;

        //this will serve us in NoBlankSpace method for automatic filling
        private IProduct _busbarBlankOfOneModule;
        private IProduct _busbarBlankOfOneModuleAndHalf;

        /// <summary>
        /// One half module is 8.75 wide, so a full module is 17.5 (the divisor used when counting
        /// modules); positions in a run of empty slots step by this value.
        /// </summary>
        private const decimal ConstantHalfModuleWidth = 8.75m;

        public BusbarBlankHelper(ProjectModel projectModel, IProjectService projectService, IUserDialogs userDialogs,
            IAutomaticMarkingService automaticMarkingService, IProductRepository productRepository)
        {
            _projectModel = projectModel;
            _projectService = projectService;
            _userDialogs = userDialogs;
            _automarkingservice = automaticMarkingService;
            _productRepository = productRepository;
            _railProductGroupFactory = new RailProductGroupFactory(productRepository);
            // Unlike the group factory, which is built directly from the repository, the model
            // factory is resolved from the MvvmCross IoC container.
            _railProductGroupModelFactory = Mvx.IoCProvider.IoCConstruct<RailProductGroupModelFactory>();
        }

        public async Task HandleNoSpaceOnRailRequirementAsync()
        {
            // Short-circuit evaluation means the confirmation dialog is shown only when at least
            // one rail has an empty group.
            if (!CheckBoardNeedsBusbarBlankFillingIn() || !await IsUserAcceptingTheAutomaticFillingOfBlankSpaceAsync())
            {
                return;
            }

            if (await DoTheFillInWithBusbarBlankProductsAsync())
                await _projectService.SaveProjectAsync(_projectModel.Project);
        }

        public async Task RemoveBusbarBlankAsync()
        {
            // The blanks are collected into a list before any rail is changed, so removing groups
            // below does not alter the sequence being looped over.
            var railProductsGroups = _projectModel.DistributionRails.SelectMany(rail => rail.RailProductsGroups.Where(product => product.Product.IsBusbarBlank)).ToList();
            foreach (var railProductGroupsModel in railProductsGroups)
            {
                // Each module becomes two half-module empty groups: a 1.5-module blank yields 3
                // groups and a 1-module blank yields 2.
                var numberEmptyGroups = (int)Math.Round(railProductGroupsModel.NumberModule * 2);
                var rail = railProductGroupsModel.DistributionRailModel;
                var railRailProductsGroups = rail.RailProductsGroups;
                var index = railRailProductsGroups.IndexOf(railProductGroupsModel);
                railRailProductsGroups.RemoveProductAt(index);
                _projectService.RemoveProductFromMaterialList(_projectModel, railProductGroupsModel.Product);
                // Every group is inserted at the removed blank's index, counting i downward, so
                // the final order ascends; a blank at position P with 3 groups becomes P, P+8.75,
                // P+17.5.
                for (var i = numberEmptyGroups - 1; i >= 0; i--)
                {
                    var emptySpace = rail.CreateEmptySpaceGroupModel();
                    emptySpace.RailPosition = railProductGroupsModel.RailPosition + i * ConstantHalfModuleWidth;
                    railRailProductsGroups.InsertProduct(index, emptySpace);
                }
            }

            // Positions are updated and the project saved only when at least one blank was
            // removed.
            if (railProductsGroups.Any())
            {
                foreach (var rail in _projectModel.DistributionRails)
                {
                    rail.UpdateProductsPositions();
                }
                await _projectService.SaveProjectAsync(_projectModel.Project);
            }
        }
        /// <summary>
        /// True when any group on any rail holds a busbar blank product.
        /// </summary>
        public bool HasBusbarBlank() => _projectModel.DistributionRails.Any(rail => rail.RailProductsGroups.Any(product => product.Product.IsBusbarBlank));

        /// <summary>
        /// The remainder after dividing by 1 is zero only for whole values, e.g. 2 gives true and
        /// 2.5 gives false.
        /// </summary>
        private static bool IsWholeNumber(decimal x) => Math.Abs(x % 1) == 0;
        /// <summary>
        /// Splits positions into runs in which each value is exactly 8.75 above the one before,
        /// keeping input order; [0, 8.75, 17.5, 52.5, 61.25] gives [[0, 8.75, 17.5], [52.5,
        /// 61.25]]. Empty input gives an empty list.
        /// </summary>
        private static List<List<decimal>> GetRanges(List<decimal> railPositions)
        {
            if (!railPositions.Any())
            {
                return new List<List<decimal>>();
            }

            var spacingRanges = new List<List<decimal>>();

            List<decimal> currentRange = null;
            for (int i = 0; i < railPositions.Count; i++)
            {
                if (currentRange == null)
                {
                    currentRange = new List<decimal> { railPositions[i] };
                    spacingRanges.Add(currentRange);
                }
                else if (railPositions[i] - currentRange.Last() == ConstantHalfModuleWidth)
                {
                    currentRange.Add(railPositions[i]);
                }
                else
                {
                    currentRange = new List<decimal> { railPositions[i] };
                    spacingRanges.Add(currentRange);
                }
            }

            return spacingRanges;
        }

        private bool CheckBoardNeedsBusbarBlankFillingIn() => _projectModel.DistributionRails.Any(rail => rail.RailProductsGroups.Any(rpg => rpg.IsEmptyProduct()));

        /// <summary>
        /// Resolves to true when the user picks the Yes button.
        /// </summary>
        private async Task<bool> IsUserAcceptingTheAutomaticFillingOfBlankSpaceAsync() => await _userDialogs.ConfirmAsync(AppResources.DistributionBoardValidationNoBlankSpaceOnRail, okText: AppResources.GlobalYes, cancelText: AppResources.GlobalNo);

        private async Task<bool> DoTheFillInWithBusbarBlankProductsAsync()
        {
            // Rails with no empty group are left out, so an empty dictionary means there is
            // nothing to fill.
            var railAndFillablePositionsDistionary = GetRailAndFillablePositions();

            //we don't have rails with empty space => cannot fill busbarBlanks
            if (!railAndFillablePositionsDistionary.Any())
            {
                return false;
            }

            bool isAnySpaceFilled = false;
            // If either cover product is missing, nothing is filled.
            if (!await GetTheBusbarBlankProductsAsync().ConfigureAwait(false))
            {
                return false;
            }
            // Rails are handled in ascending Order.
            var railAndFillablePositions = railAndFillablePositionsDistionary.OrderBy(pair => pair.Key.Order);
            foreach (var railPositions in railAndFillablePositions)
            {
                var positionRanges = GetRanges(railPositions.Value);
                // Runs are processed from the end of the rail back toward its start.
                positionRanges.Reverse();
                foreach (var currentRange in positionRanges)
                {
                    if (!currentRange.Any())
                    {
                        continue;
                    }

                    // Width spans the first to last position plus one half module; run [0, 8.75,
                    // 17.5] gives 17.5 + 8.75 = 26.25, which is 1.5 modules.
                    var emptiedSpaceWidth = (currentRange.Last() - currentRange.First() + ConstantHalfModuleWidth);
                    var modulesNeeded = emptiedSpaceWidth / 17.5m;
                    // A single half-module slot fits neither blank size, so it is skipped and does
                    // not count as filled.
                    if (modulesNeeded == 0.5m)
                    {
                        //this should not happen
                        continue;
                    }
                    else
                    {
                        var rail = railPositions.Key;
                        // An even number of half-module slots is covered by one-module blanks
                        // alone; four slots give 35 / 17.5 = 2 modules.
                        if (IsWholeNumber(modulesNeeded))
                        {
                            //we need surely only one module busbar blanks, so we don't need to play around
                            await InsertOneModuleBusbarBlankProductsAsync(rail, modulesNeeded, currentRange);
                        }
                        else
                        {
                            //in this case we have to check whether we also need to place one module busbarblank or the whole space is to be filled with one and one half module
                            bool templateIsAnyModuleBusbarBlankNeeded = currentRange.Count > 3;
                            // An odd count of three or more needs one 1.5-module blank; five slots
                            // (2.5 modules) get a 1.5 blank on the first three positions and one
                            // 1-module blank on the remaining two.
                            if (templateIsAnyModuleBusbarBlankNeeded)
                            {
                                // Only the positions after the first three are passed on, and
                                // modulesNeeded is cut by 1.5 to match, e.g. 2.5 becomes 1.
                                var range = currentRange.GetRange(3, currentRange.Count - 3);
                                //the first three half module positions are taken by the one and a half module busbar blank
                                modulesNeeded -= 1.5m;
                                await InsertOneModuleBusbarBlankProductsAsync(rail, modulesNeeded, range);
                            }
                            await InsertOneAndHalfModuleBusbarBlankProductAsync(currentRange.GetRange(0, 3), railPositions.Key);
                        }
                        // The flag is set once a run of more than one slot has been handled, which
                        // makes the caller save the project.
                        isAnySpaceFilled = true;
                    }
                }
            }
            return isAnySpaceFilled;
        }
        private async Task<bool> GetTheBusbarBlankProductsAsync()
        {
            // Sorting by module count and then by display mode decides which product
            // FirstOrDefault picks when several blanks have the same module count.
            List<IProduct> allBusbarBlanks = (await _productRepository.GetAllAsync().ConfigureAwait(false)).Where(p => p.IsBusbarBlank).OrderBy(p => p.NumberModule).ThenBy(p => p.ProductDisplayMode).ToList();

            _busbarBlankOfOneModule = allBusbarBlanks.FirstOrDefault(p => p.NumberModule == 1);
            _busbarBlankOfOneModuleAndHalf = allBusbarBlanks.FirstOrDefault(p => p.NumberModule == 1.5m);

            // Both sizes are needed because any run may call for either one; when one is missing
            // the failure is logged, the debugger breaks if attached, and nothing is inserted.
            if (_busbarBlankOfOneModule == null || _busbarBlankOfOneModuleAndHalf == null)
            {
                var logmessage = $"Could not find busbar blank products for both 'one module' and 'one and a half' modules.";
                Logger.AddLog("BusbarBlankHelper", logmessage, true);
                if (Debugger.IsAttached)
                {
                    Debugger.Break();
                }
                return false;
            }
            return true;
        }
        /// <summary>
        /// Positions are gathered in the order of each rail's groups, which GetRanges relies on to
        /// detect consecutive slots.
        /// </summary>
        private Dictionary<DistributionRailModel, List<decimal>> GetRailAndFillablePositions()
        {
            //railPositions contains all the railPositions for all the rails
            var railAndFillablePairs = new Dictionary<DistributionRailModel, List<decimal>>();
            //first get all empty positions
            foreach (var rail in _projectModel.DistributionRails)
            {
                List<decimal> railPositions = new List<decimal>();
                foreach (var emptyProductGroupModel in rail.RailProductsGroups)
                {
                    if (emptyProductGroupModel.IsEmptyProduct())
                    {
                        railPositions.Add(emptyProductGroupModel.RailPosition);
                    }
                }

                if (railPositions.Any())
                {
                    railAndFillablePairs.Add(rail, railPositions);
                }
            }

            return railAndFillablePairs;
        }
        /// <summary>
        /// For each needed module, from last to first, finds the group at every second position of
        /// the run and inserts a one-module blank there with that position; for modulesNeeded 2 and
        /// run [0, 8.75, 17.5, 26.25], i = 1 uses 17.5 and i = 0 uses 0.
        /// </summary>
        private async Task InsertOneModuleBusbarBlankProductsAsync(DistributionRailModel rail, decimal modulesNeeded, List<decimal> currentRange)
        {
            int index = -1;
            // The cast truncates, and callers pass whole module counts here.
            for (var i = (int)modulesNeeded - 1; i >= 0; i--)
            {
                for (int k = 0; k < rail.RailProductsGroups.Count; k++)
                {
                    if (rail.RailProductsGroups[k].RailPosition == currentRange[i * 2])
                    {
                        index = k;
                        break;
                    }
                }
                if (index != -1)
                {
                    // add one module to rail
                    var railProductGroup = await _railProductGroupFactory.CreateNewAsync(_busbarBlankOfOneModule);
                    var railProductGroupModel = _railProductGroupModelFactory.CreateInstance(railProductGroup);
                    railProductGroupModel.RailPosition = currentRange[i * 2];
                    rail.AddRailProductGroupAt(railProductGroupModel, index, true);
                }
            }
        }

        private async Task InsertOneAndHalfModuleBusbarBlankProductAsync(List<decimal> emptySpacesRange, DistributionRailModel rail)
        {
            int index = -1;
            //we put the one and a half bb over the emptyspaceproduct of the right hand side (of the two)
            var productGroupModel = rail.RailProductsGroups.First(p => p.RailPosition == emptySpacesRange.First());
            index = rail.RailProductsGroups.IndexOf(productGroupModel);

            // add one and half module busbar blank to rail
            var railProductGroup = await _railProductGroupFactory.CreateNewAsync(_busbarBlankOfOneModuleAndHalf);
            var railProductGroupModel = _railProductGroupModelFactory.CreateInstance(railProductGroup);
            rail.AddRailProductGroupAt(railProductGroupModel, index, true);
        }

        /// <summary>
        /// The Conditional attribute drops calls to this method unless the DEBUG_DEVELOPERS symbol
        /// is defined.
        /// </summary>
        [Conditional("DEBUG_DEVELOPERS")]
        private void Debug_PrintOut(string message)
        {
        }

        /// <summary>
        /// Calls to this method are compiled only when the DEBUG symbol is defined, and it breaks
        /// only when a debugger is attached.
        /// </summary>
        [Conditional("DEBUG")]
        private void Debug_Break()
        {
            if (System.Diagnostics.Debugger.IsAttached)
                System.Diagnostics.Debugger.Break();
        }
    }
}
