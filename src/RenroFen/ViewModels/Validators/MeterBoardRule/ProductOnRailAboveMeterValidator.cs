/*
 * Warns when a meter board carries a product on a distribution rail in a field that is not a
 * distribution field, unless that product is a protection device serving a non-customer meter
 * appliance. The check first collects those devices' rail product group guids from each meter
 * slot. It then walks enclosures, kits, fields, rails and groups, and fails at the first group
 * that is not null, not empty and not in that list. The warning text carries an HTML anchor built
 * from a constant.
 */
using System;
using System.Collections.Generic;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Installation;
using Message.Portable.Resources;
using RenroFen.Extensions;

namespace RenroFen.ViewModels.Validators.MeterBoardRule
{
    using FluentValidation;

    public class ProductOnRailAboveMeterValidator : AbstractValidator<ProjectDistributionBoardNode>
    {
        private const string ConstantLink = "https://braroren.com/de/wissen/normen/vde-ar-n-4100";

        public ProductOnRailAboveMeterValidator()
        {
            this.RuleFor(distributionBoardNode => distributionBoardNode)
                .Must(this.CheckNoProductOnRailAboveMeter)
                .WithMessage(this.GetErrorMessage)
                .WithSeverity(Severity.Warning);
        }

        /// <summary>
        /// Being protected virtual, a subclass can replace this check.
        /// </summary>
        protected virtual bool CheckNoProductOnRailAboveMeter(ProjectDistributionBoardNode distributionBoardNode)
        {
            // Boards without a meter board configuration always pass.
            if (distributionBoardNode.MeterBoardConfiguration == null)
            {
                return true;
            }

            List<Guid> switches = new List<Guid>();

            distributionBoardNode.MeterBoardConfiguration.ForeachMeterSlot(slot =>
            {
                // Find returns only the first matching appliance, so each slot adds at most one
                // guid. Customer appliances and devices with a null or empty group guid are not
                // matched.
                Guid? switchFound = slot.Appliances.Find(
                        appliance =>
                            appliance.MeterAppliance.MeterApplianceType != MeterApplianceType.Customer &&
                            appliance.ProtectionDevice?.RailProductGroupGuid != null &&
                            appliance.ProtectionDevice?.RailProductGroupGuid != Guid.Empty)?
                    .ProtectionDevice?.RailProductGroupGuid;

                if (switchFound != null)
                {
                    switches.Add(switchFound.Value);
                }
            });

            foreach (var enclosure in distributionBoardNode.MeterBoardConfiguration.Enclosures)
            {
                foreach (var kit in enclosure.Kits)
                {
                    foreach (var field in kit.Fields)
                    {
                        // Fields without distribution rails, and distribution fields themselves,
                        // are not inspected.
                        if (!field.HasDistributionRails || field.IsDistributionField)
                        {
                            continue;
                        }

                        foreach (var rail in field.DistributionRails)
                        {
                            if (rail?.RailProductsGroups == null)
                            {
                                continue;
                            }

                            foreach (var railProductGroup in rail.RailProductsGroups)
                            {
                                // A rail holding only an empty group and a collected switch group
                                // passes. Any other group ends the walk with false.
                                if (railProductGroup == null || railProductGroup.IsEmptyProduct() || switches.Contains(railProductGroup.Guid))
                                {
                                    continue;
                                }

                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        private string GetErrorMessage(ProjectDistributionBoardNode distributionBoardNode)
        {
            // The result mixes resource text, a newline and an HTML anchor, so the text shows as
            // intended only where markup is rendered.
            return AppResources.ComplianceReportProductOnRailAboveMeter + Environment.NewLine +
                   "<a href=\"" + ProductOnRailAboveMeterValidator.ConstantLink + "\">" + AppResources.ComplianceReportMoreDetails +
                   "</a>";
        }
    }
}
