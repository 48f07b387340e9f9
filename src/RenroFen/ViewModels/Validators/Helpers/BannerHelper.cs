/*
 * Turns a pair of FluentValidation results, one from delayed and one from real-time validation,
 * into what a compliance banner shows. Error-severity messages become norm messages,
 * Warning-severity messages become recommended messages, and info messages come only from an
 * extended delayed result. GetValidationState reduces both results to one ValidationState. That
 * state is then mapped to a localized label, and the United Kingdom variant first checks whether a
 * single known error code has its own dedicated text.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;
using Message.Portable.Resources;
using RenroFen.Parameters;
using RenroFen.Utils;
using RenroFen.ViewModels.Projects.DistributionBoard;

namespace RenroFen.ViewModels.Validators.Helpers
{
    public static class BannerHelper
    {
        /// <summary>
        /// Returns null when both results hold no Error or Warning entries and there are no info
        /// messages, so callers can treat null as nothing to report. Otherwise all three lists are
        /// set, with delayed messages placed before real-time ones.
        /// </summary>
        public static ComplianceReportingParameter GetComplianceReportingParameter(ValidationResult delayedValidationResult, ValidationResult realTimeValidationResult)
        {
            var errors = new List<string>();
            var warnings = new List<string>();
            var infos = new List<string>();
            // Entries of any other severity in Errors, such as Info, are dropped here; info text
            // is taken only from OkWithInfoMessages below.
            errors.AddRange(delayedValidationResult.Errors.Where(error => error.Severity == Severity.Error).Select(error => error.ErrorMessage));
            errors.AddRange(realTimeValidationResult.Errors.Where(error => error.Severity == Severity.Error).Select(error => error.ErrorMessage));
            warnings.AddRange(delayedValidationResult.Errors.Where(error => error.Severity == Severity.Warning).Select(error => error.ErrorMessage));
            warnings.AddRange(realTimeValidationResult.Errors.Where(error => error.Severity == Severity.Warning).Select(error => error.ErrorMessage));
            if (delayedValidationResult is ExtendedValidationResult extenteddelayedValidationResult)
            {
                infos.AddRange(extenteddelayedValidationResult.OkWithInfoMessages);
            }
            if (errors.Count == 0 && warnings.Count == 0 && infos.Count == 0)
            {
                return null;
            }

            return new ComplianceReportingParameter { ComplianceReportingNormMessages = errors, ComplianceReportingRecommendedMessages = warnings, ComplianceReportingInfoMessages = infos };
        }

        public static ValidationState GetValidationState(ValidationResult delayedValidationResult, ValidationResult realTimeValidationResult)
        {
            // The delayed side passes when it is valid or is an extended result flagged as ok with
            // info messages; the real-time side must be strictly valid.
            if ((delayedValidationResult.IsValid ||
                delayedValidationResult is ExtendedValidationResult extendedValidationResult &&
                extendedValidationResult.IsOkWithInfoMessages) &&
                realTimeValidationResult.IsValid)
            {
                // Info wins over Valid only when the extended result actually holds messages of
                // that severity.
                if (delayedValidationResult is ExtendedValidationResult extenteddelayedValidationResult &&
                    extenteddelayedValidationResult.HasMessagesForOkWithInfoMessageSeverity)
                {
                    return ValidationState.Info;
                }

                return ValidationState.Valid;
            }
            else if (!(delayedValidationResult.Errors.Any(item => item.Severity == Severity.Error) ||
                realTimeValidationResult.Errors.Any(item => item.Severity == Severity.Error)))
            {
                return ValidationState.Warning;
            }
            else
            {
                return ValidationState.Error;
            }
        }

        public static string GetUnitedKingdomValidationString(ValidationState validationState, ValidationResult delayedValidationResult, ValidationResult realTimeValidationResult)
        {
            // A dedicated message for a single known error code takes precedence over the generic
            // label for the state.
            var statusString = GetErrorCodeString(delayedValidationResult, realTimeValidationResult);
            // GetErrorCodeString returns null when the entry count is not exactly one and an empty
            // string for an unknown code, so both cases fall through to the state label.
            if (!string.IsNullOrEmpty(statusString))
            {
                return statusString;
            }

            switch (validationState)
            {
                case ValidationState.Error:
                    return AppResources.ComplianceReportUnitedKingdomNotCompliantLabel;
                case ValidationState.Warning:
                    return AppResources.ComplianceReportUnitedKingdomRecommandedLabel;
                case ValidationState.Info:
                    return AppResources.ComplianceReportUnitedKingdomInformationLabel;
                case ValidationState.Valid:
                default:
                    return AppResources.ComplianceReportUnitedKingdomCompliantText;
            }
        }

        /// <summary>
        /// Only the Error and Valid texts are formatted with the norm name; any other state,
        /// including Info, falls to the compliant text.
        /// </summary>
        public static string GetValidationString(ValidationState validationState, string normName)
        {
            switch (validationState)
            {
                case ValidationState.Error:
                    return string.Format(AppResources.ProjectPropertiesBoardNotCompliantLabel, normName);
                case ValidationState.Warning:
                    return AppResources.ProjectPropertiesBoardRecommandedLabel;
                case ValidationState.Valid:
                default:
                    return string.Format(AppResources.ProjectPropertiesBoardCompliantText, normName);
            }
        }

        private static string GetErrorCodeString(ValidationResult delayedValidationResult, ValidationResult realTimeValidationResult)
        {
            // Exactly one entry across both results is required, so one of the two results has an
            // empty Errors list.
            if (delayedValidationResult == null || realTimeValidationResult == null || delayedValidationResult.Errors.Count + realTimeValidationResult.Errors.Count != 1)
            {
                return null;
            }

            // With one entry in total, one FirstOrDefault yields null and C# string concatenation
            // treats null as empty, so the switch sees just the single code, e.g. null +
            // "NoEmptySpaceValidator" gives "NoEmptySpaceValidator".
            switch (delayedValidationResult.Errors.FirstOrDefault()?.ErrorCode + realTimeValidationResult.Errors.FirstOrDefault()?.ErrorCode)
            {
                case "MinimumEnclosureSpaceReserveValidator":
                    return string.Format(AppResources.BannerUnitedKingdomMinimumEnclosureReserveSpace, ProjectUnitedKingdomStandardDelayedValidator.ConstantMinimumReserveSpace);
                case "NoEmptySpaceValidator":
                    return AppResources.BannerUnitedKingdomNoEmptySpace;
                case "MandatoryResidualCurrentDeviceValidator":
                    return AppResources.BannerUnitedKingdomRCDProtected;
                case "ResidualCurrentDeviceOverloadProtectionValidator":
                    return AppResources.BannerUnitedKingdomOverloadProtection;
                case "LightingAndSocketApplianceDistributionUnitedKingdomValidator":
                    return AppResources.BannerLightingAndSocketApplianceDistributionUnitedKingdom;
                case "LightingAndSocketApplianceFloorDistributionUnitedKingdomValidator":
                    return AppResources.BannerLightingAndSocketApplianceFloorDistributionUnitedKingdom;
                default:
                    return string.Empty;
            }
        }
    }
}
