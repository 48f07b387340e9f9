/*
 * Gives read-only access to template-to-range links and adds a check for whether a range offers a
 * template type.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the RepositoryLabelingTemplateEnclosureFamilyRange.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IReadOnlyRepository{DataLayer.Portable.Catalog.ILabelingTemplateEnclosureFamilyRange}" />
    public interface ILabelingTemplateEnclosureFamilyRangeRepository : IReadOnlyRepository<ILabelingTemplateEnclosureFamilyRange>
    {
        /// <summary>
        /// Returns only a bool, so callers learn whether the type is available but not which
        /// template matched.
        /// </summary>
        bool DoesFamilyRangeHaveLabelingType(int idEnclosureFamilyRange,
            LabelingTemplateType labelingTemplateType);
    }
}
