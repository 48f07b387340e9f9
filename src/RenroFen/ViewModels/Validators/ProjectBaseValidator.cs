/*
 * Root FluentValidation validator for a distribution board node. It caches the node's electrical
 * circuits so that all rules in one validation share a single CircuitHelper lookup. CleanValidator
 * must be called between validations of different nodes, or the previous node's circuits are
 * returned.
 */
using System.Collections.Generic;
using FluentValidation;
using DataLayer.Portable.Installation;
using RenroFen.Models;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Validators
{
	public abstract class ProjectBaseValidator: AbstractValidator<ProjectDistributionBoardNode>, IProjectBaseValidator<ProjectDistributionBoardNode>
	{
		private List<Circuit> _circuits = new List<Circuit>();

		public abstract RuleModel<string> NormNameRule { get; }

		public void CleanValidator()
        {
			_circuits.Clear();
		}

		protected List<Circuit> GetElectricalCircuits(ProjectDistributionBoardNode distributionBoardNode)
		{
			// Only an empty cache triggers a lookup, so a node with no circuits is looked up again
			// on every call.
			if (_circuits.Count == 0)
			{
				_circuits = CircuitHelper.GetElectricalCircuits(distributionBoardNode);
			}

			return _circuits;
		}

		protected void AddProjectRule(IValidator<ProjectDistributionBoardNode> projectValidator)
		{
			// Selecting the node itself makes the nested validator check the whole node within
			// this validator's run.
			RuleFor(projectModel => projectModel).SetValidator(projectValidator);
		}
	}
}
