/*
 * Turns a labeling logo type into its localized label printing option text: no logo, the Braroren
 * logo or the user's own logo.
 */
using DataLayer.Portable.Catalog;
using Message.Portable.Resources;
namespace RenroFen.Extensions
{
    public static class LabelingLogoTypeExtensions
    {
        #region ToLocalizedText

        public static string ToLocalizedText(this LabelingLogoType labelingLogoType)
        {
            switch (labelingLogoType)
            {
                case LabelingLogoType.No:
                    return AppResources.LabelPrintingOptionsNoLogo;

                case LabelingLogoType.Braroren:
                    return AppResources.LabelPrintingOptionsBrarorenLogo;

                case LabelingLogoType.Own:
                    return AppResources.LabelPrintingOptionsMyLogo;

                // Undefined and any unlisted value give an empty string, so nothing is shown
                // instead of an exception.
                case LabelingLogoType.Undefined:
                default:
                    return string.Empty;
            }
      }

    #endregion
  }
}
