/*
 * Row type for the MechanismFunction table, with Id stored as the primary key in column
 * IdMechanismFunction. Besides its display fields, it stores three enum-typed classifications.
 * MechanismFunctionRepository loads these rows ordered by Label.
 */
using DataLayer.Portable;
using DataLayer.Portable.Catalog;
using DataLayer.Portable.Infrastructure;
using DataLayer.Storage.Infrastructure;
using Newtonsoft.Json;
using SQLite;

namespace DataLayer.Storage.Catalog
{
    [Table("MechanismFunction")]
    public class MechanismFunction : GuidBasedObject, IMechanismFunction
    {
        [PrimaryKey]
        [Column("IdMechanismFunction")]
        public int Id { get; set; }
        public string Name { get; set; }
        public string Label { get; set; }
        public int Size { get; set; }

        public string ImageFileName { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }

        public MechanismFunctionType MechanismFunctionType { get; set; }
        public CompleteMultipleMechanismOrientationType CompleteMultipleMechanismOrientationType { get; set; }
        
        public WiringAccessoriesState WiringAccessoriesState { get; set; }
    }
}
