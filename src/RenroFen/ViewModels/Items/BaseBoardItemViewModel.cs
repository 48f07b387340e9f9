/*
 * Base for distribution-board items. It wraps one ProjectDistributionBoardNode, exposes that
 * board's name, and keeps a delayed and a real-time validation result from
 * IProjectBoardNodeService. ValidateRules refreshes both results, while ValidateRealTimeRules
 * refreshes only the real-time one and reuses the last delayed one. Either call recomputes
 * ValidationState from the pair, which re-raises the virtual ComplianceMessage that subclasses can
 * build from the protected validation strings.
 */
using DataLayer.Portable.Installation;
using FluentValidation.Results;
using MvvmCross.ViewModels;
using RenroFen.Parameters;
using RenroFen.Services;
using RenroFen.ViewModels.Validators.Helpers;

namespace RenroFen.ViewModels.Items
{
    public abstract class BaseBoardItemViewModel : MvxNotifyPropertyChanged
    {
        private ValidationResult _delayedValidationResult;
        private ValidationResult _realTimeValidationResult;
        private Projects.DistributionBoard.ValidationState _validationState;
        private readonly IProjectBoardNodeService _projectBoardNodeService;

        protected BaseBoardItemViewModel(ProjectDistributionBoardNode distributionBoardNode, IProjectBoardNodeService projectBoardNodeService)
        {
            _projectBoardNodeService = projectBoardNodeService;

            DistributionBoardNode = distributionBoardNode;
            // NormName is computed once here; DistributionBoardNode is only set in this
            // constructor, so it stays current.
            NormName = _projectBoardNodeService.GetNormName(distributionBoardNode);
        }

        #region Getter/Setter

        public ProjectDistributionBoardNode DistributionBoardNode { get; private set; }

        public string Name
        {
            // Reads and writes straight through to the node's board, so edits land on the node
            // itself.
            get => DistributionBoardNode.DistributionBoard.Name;
            set
            {
                DistributionBoardNode.DistributionBoard.Name = value;
                RaisePropertyChanged(() => Name);
            }
        }

        public string NormName { get; private set; }

        public Projects.DistributionBoard.ValidationState ValidationState
        {
            get => _validationState;
            set
            {
                SetProperty(ref _validationState, value);
                RaisePropertyChanged(() => ComplianceMessage);
            }
        }

        /// <summary>
        /// A getter-only auto-property, so it returns null unless a subclass overrides it.
        /// </summary>
        public virtual string ComplianceMessage { get; }

        protected string ValidationString => BannerHelper.GetValidationString(ValidationState, NormName);

        protected string UnitedKingdomValidationString => BannerHelper.GetUnitedKingdomValidationString(ValidationState, _delayedValidationResult, _realTimeValidationResult);

        #endregion

        public void ValidateRules()
        {
            _delayedValidationResult = _projectBoardNodeService.ValidateDelayedRules(DistributionBoardNode);
            _realTimeValidationResult = _projectBoardNodeService.ValidateRealTimeRules(DistributionBoardNode);

            ValidationState = BannerHelper.GetValidationState(_delayedValidationResult, _realTimeValidationResult);
        }

        public void ValidateRealTimeRules()
        {
            // If ValidateRules has never run, the delayed result is still null when the state is
            // recomputed.
            _realTimeValidationResult = _projectBoardNodeService.ValidateRealTimeRules(DistributionBoardNode);

            ValidationState = BannerHelper.GetValidationState(_delayedValidationResult, _realTimeValidationResult);
        }

        /// <summary>
        /// Built from whatever the last validation calls stored, so run ValidateRules first to get
        /// current results.
        /// </summary>
        public ComplianceReportingParameter GetComplianceReportingParameter()
        {
            return BannerHelper.GetComplianceReportingParameter(_delayedValidationResult, _realTimeValidationResult);
        }
    }
}
