/*
 * Result holding one flag telling whether to close after moving.
 */
namespace RenroFen.Results
{
	public class InterRailProductMovingResult
	{
		public bool IsClose { get; set; }
	}
}
