/*
 * Turns a labeling template type into the localized description of what a printed label contains,
 * built from icon, description, application text and location text.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
namespace RenroFen.Extensions
{
    public static class LabelingTemplateTypeExtensions
    {
        #region ToLocalizedText

        public static string ToLocalizedText(this LabelingTemplateType labelingTemplateType)
        {
            switch (labelingTemplateType)
            {
                // The enum member names and the resource names differ in spelling, so the match is
                // made by this switch and not by name.
                case LabelingTemplateType.IconPlusDescriptionPlosLocation:
                    return AppResources.LabelPrintingOptionsDescriptionIconPlusLocationText;

                case LabelingTemplateType.IconPlusApplicationDescriptionPlusLocation:
                    return AppResources.LabelPrintingOptionsDescriptionIconPlusApplicationTextPlusLocationText;

                case LabelingTemplateType.ApplicationPlusLocation:
                    return AppResources.LabelPrintingOptionsLabelDescriptionApplicationTextPlusLocationText;

                // Undefined and any unlisted value give an empty string.
                case LabelingTemplateType.Undefined:
                default:
                    return string.Empty;
            }
        }
        #endregion
    }
}
