/*
 * Flags distribution rails that mix busbar-compatible products with incompatible ones, but only
 * when the base horizontal-busbar check has not already passed the board. Each incompatible
 * product on such a rail gets a warning, and the rail's order label is appended to the base
 * class's broken-rule text.
 */
using System.Linq;
using DataLayer.Portable.Installation;
using FluentValidation;
using MvvmCross;
using RenroFen.Extensions;
using RenroFen.Services;
using Message.Portable.Resources;
using Xamarin.Forms;

namespace RenroFen.ViewModels.Validators.ElectricRule
{
	public class HorizontalBusBarNoMixValidator : BaseHorizontalBusBarValidator
	{
		private readonly IInfringedRuleService _infringedRuleService;

		public HorizontalBusBarNoMixValidator()
		{
			_infringedRuleService = Mvx.IoCProvider.Resolve<IInfringedRuleService>();
		}

		protected override bool CheckHorizontalBusBar(ProjectDistributionBoardNode distributionBoardNode)
		{
			bool result = true;

			// When the base check passes, no rail is examined and the board counts as valid.
			if (base.CheckHorizontalBusBar(distributionBoardNode))
			{
				return result;
			}

			foreach (IDistributionRail distributionRail in distributionBoardNode.GetRails())
			{
				bool foundBusbarCompatible = false;
				bool hasNonCompatiblePassedBusbar = false;
				
				// Descending order on the flag puts compatible products first, so [A compatible, B
				// not, C compatible] runs A, C, B and flags only B; a rail with no compatible
				// product flags nothing.
				foreach (IRailProductGroup railProductGroup in distributionRail.RailProductsGroups
					.Where(rpg => !rpg.IsEmptyProduct())
					.OrderByDescending(rpg => rpg.GetProduct().IsBusbarCompatible))
				{
					if (railProductGroup.GetProduct().IsBusbarCompatible)
					{
						foundBusbarCompatible = true;
					}
					else if (foundBusbarCompatible)
					{
						result = false;
						hasNonCompatiblePassedBusbar = true;
						
						_infringedRuleService.AddInfringedRuleMessage(railProductGroup,
							AppResources.CompianceReportScreenHorizontalBusbar, true, Severity.Warning);
					}
				}

				if (hasNonCompatiblePassedBusbar)
				{
					BrokenRuleRailsText.AppendLine(distributionRail.GetOrderLabel());
				}
			}

			return result;
		}
	}
}
