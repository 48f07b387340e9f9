/*
 * Adds an integer Id to the Guid each instance gets from its base constructor.
 */
namespace DataLayer.Portable
{
	public abstract class BaseDataObject : GuidBasedObject, IBaseDataObject
	{
		public int Id { get; set; }
	}
}
