/*
 * Result carrying one integer power level and no other data.
 */
namespace RenroFen.Results
{
	public class HeatingPowerResult
	{
		public int PowerLevel { get; set; }
	}
}
