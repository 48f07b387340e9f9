/*
 * Result type with no members, for outcomes carrying no data.
 */
namespace RenroFen.Results
{
	public class EmptyResult
	{
	}
}
