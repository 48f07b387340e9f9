/*
 * Contract pairing an integer Id with the Guid identity from IGuidBasedObject.
 */
namespace DataLayer.Portable
{
	public interface IBaseDataObject : IGuidBasedObject
	{
		int Id { get; set; }
	}
}
