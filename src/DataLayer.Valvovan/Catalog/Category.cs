/*
 * Holds a catalog category with its name, optional product count, optional parent id, level,
 * brand, image, status, ordering and flag fields.
 */
using DataLayer.Portable;
using SQLite;

namespace DataLayer.Valvovan.Catalog
{
    /// <summary>
    /// Has no Table attribute, so sqlite-net takes the table name from the class name.
    /// </summary>
    public class Category : GuidBasedObject, IBaseDataObject
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int? ProductsNumber { get; set; }
        /// <summary>
        /// Nullable, so a category row may carry no parent id at all.
        /// </summary>
        public int? ParentId { get; set; }
        public int Level { get; set; }
        public int Brand { get; set; }
        public string Image { get; set; }
        public string Status { get; set; }
        public int FlagType { get; set; }
        public string FlagValidFrom { get; set; }
        public string FlagValidUntil { get; set; }
        public int Order { get; set; }
        public int ImageSize { get; set; }
        public int Market { get; set; }
    }
}
