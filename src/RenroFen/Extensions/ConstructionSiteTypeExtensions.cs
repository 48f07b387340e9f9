/*
 * Maps a construction site type to display text from the shared app resources; only house and flat
 * have text.
 */
using DataLayer.Portable.Installation.WiringAccessories;
namespace RenroFen.Extensions
{
    public static class ConstructionSiteTypeExtensions
    {
        #region ToLocalizedText

        public static string ToText(this ConstructionSiteType constructionSiteType)
        {
            switch (constructionSiteType)
            {
                case ConstructionSiteType.House:
                    return Message.Portable.Resources.AppResources.ConstructionSiteTypeHouse;

                case ConstructionSiteType.Flat:
                    return Message.Portable.Resources.AppResources.ConstructionSiteTypeFlat;

                // Undefined, underground construction and any unlisted value all fall through to
                // an empty string, so callers get blank text instead of an exception.
                case ConstructionSiteType.Undefined:
                case ConstructionSiteType.Undergroundconstruction:
                default:
                    return string.Empty;
            }
        }

        #endregion
    }
}
