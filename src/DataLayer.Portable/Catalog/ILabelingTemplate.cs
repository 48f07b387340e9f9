/*
 * Describes a labeling template: its type, a decimal module count and height, and a file name.
 */
using DataLayer.Portable.Infrastructure;

namespace DataLayer.Portable.Catalog
{
    /// <summary>
    /// Represents the <see cref="ILabelingTemplate"/>.
    /// </summary>
    public interface ILabelingTemplate : IBaseDataObject, IGuidBasedObject
    {
        LabelingTemplateType Type { get; set; }

        decimal NumberModule { get; set; }

        decimal Height { get; set; }

        string FileName { get; set; }
    }
}
