/*
 * Exception that the validation attributes throw to report a failed check, carrying its message.
 */
using System;

namespace Origin.Validate
{
    public class ValidationException : SystemException
    {
        public ValidationException() : base() { }
        public ValidationException(string message) : base(message) { }

    }
}
