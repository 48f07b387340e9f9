/*
 * Result holding one flag for closing and then going to search.
 */
namespace RenroFen.Results
{
	public class ValvovanProductResult
	{
		public bool CloseAndGoToSearch { get; set; }
	}
}
