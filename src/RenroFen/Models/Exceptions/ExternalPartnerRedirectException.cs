/*
 * Exception type whose constructor passes the display message directly to the base Exception
 * class.
 */
using System;

namespace RenroFen.Models.Exceptions
{
    public class ExternalPartnerRedirectException : Exception
    {
        public ExternalPartnerRedirectException(string messageToDisplay) : base(messageToDisplay)
        {
        }
    }
}
