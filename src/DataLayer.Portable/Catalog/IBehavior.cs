/*
 * Contract for a named behavior carrying a default marking sort string.
 */
namespace DataLayer.Portable.Catalog
{
	public interface IBehavior : IBaseDataObject
	{
		string Name { get; set; }

		string DefaultMarkingSort { get; set; }
	}
}
