/*
 * Holds the signed-in user's identifier, first and last name, and email.
 */
namespace DataLayer.Portable.Installation
{
    public interface IUserProfile
    {
        string IdUserMyBraroren { get; set; }

        string FirstName { get; set; }

        string LastName { get; set; }

        string Email { get; set; }
    }
}
