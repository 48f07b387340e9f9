/*
 * Describes a document attached to a product, with its file, URL, size, language, market and
 * position; it carries no SQLite mapping attributes.
 */
using DataLayer.Portable;

namespace DataLayer.Valvovan.Catalog
{
    public class ProductDocument : GuidBasedObject, IBaseDataObject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string File { get; set; }
        public string Url { get; set; }
        public int Size { get; set; }
        public int Language { get; set; }
        public int Market { get; set; }
        public int Position { get; set; }
    }
}
