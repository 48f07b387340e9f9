/*
 * Exception type that hands its display message unchanged to the base Exception.
 */
using System;

namespace RenroFen.Models.Exceptions
{
    public class EloquaException : Exception
    {
        public EloquaException(string messageToDisplay) : base(messageToDisplay)
        {
        }
    }
}
