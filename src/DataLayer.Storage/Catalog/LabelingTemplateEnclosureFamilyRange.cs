/*
 * Link row saying which labeling template is available for which enclosure family range. Both
 * sides are stored only as ids.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class LabelingTemplateEnclosureFamilyRange : GuidBasedObject, ILabelingTemplateEnclosureFamilyRange
    {
        [PrimaryKey, Column(@"IdLabelingTemplateEnclosureFamilyRange")]
        public int Id { get; set; }
        public int IdLabelingTemplate { get; set; }
        public int IdEnclosureFamilyRange { get; set; }
    }
}
