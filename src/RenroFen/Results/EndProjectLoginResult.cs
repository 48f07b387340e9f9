/*
 * Result holding a single flag for whether the login was canceled.
 */
namespace RenroFen.Results
{
	public class EndProjectLoginResult
	{
		public bool IsCanceled { get; set; }
	}
}
