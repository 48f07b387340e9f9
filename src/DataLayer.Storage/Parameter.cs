/*
 * SQLite row for a key/value parameter, stored in the Parameter table with an auto-incremented
 * IdParameter primary key.
 */
using DataLayer.Portable;
using DataLayer.Portable.Preferences;
using SQLite;

namespace DataLayer.Storage
{
    [Table("Parameter")]
    public class Parameter : GuidBasedObject, IParameter
    {
        [PrimaryKey, AutoIncrement, Column("IdParameter")]
        public int Id { get; set; }
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
