/*
 * Exception whose constructor passes the given display message unchanged to the base Exception.
 */
using System;

namespace RenroFen.Models.Exceptions
{
    public class DocumentGenerationException : Exception
    {
        public DocumentGenerationException(string messageToDisplay) : base(messageToDisplay)
        {
        }
    }
}
