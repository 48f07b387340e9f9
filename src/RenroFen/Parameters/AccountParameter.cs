/*
 * Holds the page type to preselect on the account screen.
 */
using RenroFen.Utils;

namespace RenroFen.Parameters
{
    public class AccountParameter
    {
        public MyAccountSelectedPageType PreselectedPageType { get; set; }
    }
}
