/*
 * Exception type for a duplicate invoice reference, optionally carrying a message passed to the
 * base Exception.
 */
namespace TeltaVel.Classes.Exceptions
{
    using System;

    internal class DuplicateReferenceFactureException : Exception
    {
        public DuplicateReferenceFactureException()
        {
        }

        public DuplicateReferenceFactureException(String message)
            : base(message)
        {
        }
    }
}
