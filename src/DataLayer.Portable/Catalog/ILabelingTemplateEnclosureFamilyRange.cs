/*
 * Links a labeling template to an enclosure family range through two integer ids and carries no
 * object references.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the LabelingTemplateEnclosureFamilyRange.
    /// </summary>
    /// <seealso cref="DataLayer.Portable.Infrastructure.IBaseDataObject" />
    public interface ILabelingTemplateEnclosureFamilyRange : IBaseDataObject, IGuidBasedObject
    {
        int IdLabelingTemplate { get; set; }
        int IdEnclosureFamilyRange { get; set; }
    }
}
