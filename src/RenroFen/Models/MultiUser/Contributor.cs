/*
 * Describes one contributing user by numeric id, string id, Guid, nickname and email.
 */
using System;

namespace RenroFen.Models.MultiUser
{
    public class Contributor
    {
        public int IdUser { get; set; }
        public string IdMyBraroren { get; set; }
        public Guid GuidUser { get; set; }
        public string NickName { get; set; }
        public string Email { get; set; }
    }
}
