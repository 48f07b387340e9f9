using DataLayer.Portable;
using SQLite;
using DataLayer.Valvovan.Repository.Implementation;

#pragma warning disable 108
namespace DataLayer.Valvovan.Catalog
{
    /// <summary>
    /// Carries no table attributes, so it works as a query result shape rather than a stored table.
    /// </summary>
    public class Suggestion : GuidBasedObject, IBaseDataObject
    {
        public int Id { get; set; }
        public string SuggestionResult { get; set; }
    }
}
