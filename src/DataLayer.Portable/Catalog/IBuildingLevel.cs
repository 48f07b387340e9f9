/*
 * Contract for a building level: its kind, name, label, sort order and integer level number.
 */
namespace DataLayer.Portable.Catalog
{
	public interface IBuildingLevel : IBaseDataObject
	{
		BuildingLevelType BuildingLevelType { get; set; }

		int Order { get; set; }

		string Name { get; set; }

		string Label { get; set; }

		int Level { get; set; }
	}
}
