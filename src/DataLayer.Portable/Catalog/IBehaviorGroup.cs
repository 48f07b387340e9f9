/*
 * Named group of behaviors kept in an observable collection, so bound views see additions and
 * removals.
 */
using System.Collections.ObjectModel;

namespace DataLayer.Portable.Catalog
{
	public interface IBehaviorGroup : IBaseDataObject
	{
		string Name { get; set; }

		ObservableCollection<IBehavior> Behaviors { get; set; }
	}
}
