/*
 * Plain profile of a user: IdUserMyBraroren as a string identifier, plus first name, last name and
 * email, with no behaviour of its own.
 */
using DataLayer.Portable.Installation;

namespace DataLayer.Storage.Installation
{
    public class UserProfile : IUserProfile
    {
        #region Properties

        public string IdUserMyBraroren { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string Email { get; set; }

        #endregion

        #region Constructors

        #endregion

        #region Methods

        #endregion
    }
}
