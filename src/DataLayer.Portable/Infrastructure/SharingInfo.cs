/*
 * Sharing state: whether the user is the owner, the owner's email and the number of contributors.
 */
namespace DataLayer.Portable.Infrastructure
{
	public class SharingInfo
	{
		public bool IsOwner { get; set; }

		public string OwnerEmail { get; set; }

		public int ContributorCount { get; set; }
	}
}
