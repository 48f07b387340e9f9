/*
 * Flags distribution board rails whose busbar-compatible products do not sit in one of the
 * horizontal busbar layouts supplied by the busbar service. CheckHorizontalBusBar defers to the
 * base check first. It then builds a map of module position to pole count for each rail with
 * GetRailPosition and compares that map against every allowed layout. A failing rail adds its
 * order label to the inherited BrokenRuleRailsText and a warning to each of its product groups
 * through the infringed-rule service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DataLayer.Portable.Installation;
using FluentValidation;
using Message.Portable.Resources;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Services;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
    public class HorizontalBusBarPositionValidator : BaseHorizontalBusBarValidator
    {
        private readonly IInfringedRuleService _infringedRuleService;
        /// <summary>
        /// The Lazy wrapper defers obtaining the busbar service until the first rail is checked.
        /// </summary>
        private readonly Lazy<IBusbarService> _lazyBusBarService;
        public HorizontalBusBarPositionValidator()
        {
            _infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
            _lazyBusBarService = this.CreateALazyFor<IBusbarService>();
        }

        protected override bool CheckHorizontalBusBar(ProjectDistributionBoardNode distributionBoardNode)
        {
            var valid = true;

            // A true result from the base check ends validation as passed, without looking at any
            // rail.
            if (base.CheckHorizontalBusBar(distributionBoardNode))
            {
                return valid;
            }

            foreach (var distributionRail in distributionBoardNode.GetRails())
            {
                var allowedPosition = false;

                var allAllowedHorizontalPositions = _lazyBusBarService.Value.AllAllowedHorizontalPositions();
                var railPosition = GetRailPosition(distributionRail.RailProductsGroups);

                foreach (var allowedHorizontalPosition in allAllowedHorizontalPositions)
                {
                    // The condition reduces to "a non-empty map that differs from this layout". An
                    // empty map therefore matches at once, but only if the service returns at
                    // least one layout; with no layouts every rail fails. SequenceEqual compares
                    // entries in enumeration order, so {0:2, 2:2} matches only a layout listing
                    // those same pairs in that order.
                    if (railPosition.Any() &&
                        (!railPosition.Any() || !railPosition.SequenceEqual(allowedHorizontalPosition)))
                    {
                        continue;
                    }
                    allowedPosition = true;
                    break;
                }

                if (allowedPosition)
                {
                    continue;
                }

                // The loop keeps going after a failure so that every non-conforming rail is
                // labelled and warned.
                valid = false;

                BrokenRuleRailsText.AppendLine(distributionRail.GetOrderLabel());

                foreach (var railProductGroup in distributionRail.RailProductsGroups)
                {
                    _infringedRuleService.AddInfringedRuleMessage(railProductGroup, AppResources.CompianceReportScreenHorizontalBusbar, true, Severity.Warning);
                }
            }

            return valid;
        }

        private Dictionary<decimal, int> GetRailPosition(List<IRailProductGroup> railProductGroups)
        {
            var railPosition = new Dictionary<decimal, int>();

            // If any non-empty group holds a product that is not busbar compatible, the map comes
            // back empty, which the caller treats as an allowed position.
            if (railProductGroups.Any(rpg => !rpg.IsEmptyProduct() && !rpg.GetProduct().IsBusbarCompatible))
            {
                return railPosition;
            }

            foreach (var rail in railProductGroups.Where(rpg => !rpg.IsEmptyProduct() && rpg.GetProduct().IsBusbarCompatible).Select(rpg => new { RPG = rpg.GetRailPositionInModule(), Pole = rpg.GetProduct().NumberPole }))
            {
                // Each position must be unique; a second group at the same position makes
                // Dictionary.Add throw.
                railPosition.Add(rail.RPG, rail.Pole);
            }

            return railPosition;
        }
    }
}
