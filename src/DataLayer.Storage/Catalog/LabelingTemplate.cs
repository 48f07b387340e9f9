/*
 * Maps one LabelingTemplate row. It has no Table attribute, so sqlite-net uses the class name as
 * the table name.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    public class LabelingTemplate : GuidBasedObject, ILabelingTemplate
    {
        [PrimaryKey, Column(@"IdLabelingTemplate")]
        public int Id { get; set; }
        public LabelingTemplateType Type { get; set; }
        public decimal NumberModule { get; set; }
        public decimal Height { get; set; }
        public string FileName { get; set; }
    }
}
