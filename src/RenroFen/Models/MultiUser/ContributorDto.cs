/*
 * Carries only a contributor's nickname and email.
 */
namespace RenroFen.Models.MultiUser
{
    public class ContributorDto
    {
        public string NickName { get; set; }
        public string Email { get; set; }
    }
}
