/*
 * Result holding a single integer value picked from a list.
 */
namespace RenroFen.Results
{
	public class ListPickerResult
	{
		public int Value { get; set; }
	}
}
