/*
 * Turns a label holder type into its localized option text, giving an empty string for Undefined
 * and any unlisted value.
 */
using DataLayer.Portable.Infrastructure;
using Message.Portable.Resources;

namespace RenroFen.Extensions
{
    public static class LabelHolderTypeExtensions
    {
        #region ToLocalizedText

        public static string ToLocalizedText(this LabelHolderType labelingModularStripType)
        {
            switch (labelingModularStripType)
            {
                // Each defined value maps to one resource string, and a new enum value without a
                // case here falls through to empty text.
                case LabelHolderType.TextField:
                    return AppResources.OptionScreenLabelingModularStripOnlyMarkingText;

                case LabelHolderType.IconWithTextField:
                    return AppResources.OptionScreenLabelingModularStripIconAndMarkingText;

                case LabelHolderType.Undefined:
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
