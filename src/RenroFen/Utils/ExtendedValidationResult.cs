/*
 * Extends FluentValidation's result with an extra severity, cast from an integer, that marks
 * failures as informational rather than blocking. It reports whether every failure carries that
 * severity and lists the messages of those failures.
 */
using System.Collections.Generic;
using System.Linq;
using FluentValidation;
using FluentValidation.Results;

namespace RenroFen.Utils
{
    public class ExtendedValidationResult : ValidationResult
    {
        public const Severity ConstantOkWithInfoMessageSeverity = (Severity)4;

        public ExtendedValidationResult()
        { }

        public ExtendedValidationResult(IEnumerable<ValidationFailure> validationFailures)
            : base(validationFailures)
        { }

        public bool IsOkWithInfoMessages
        {
            get
            {
                // With no failures the answer is false, even though the result is valid.
                if ( Errors == null || !Errors.Any() )
                {
                    return false;
                }

                // A single failure with any other severity makes this false.
                return Errors.All(e => e.Severity == ConstantOkWithInfoMessageSeverity);
            }
        }

        public bool HasMessagesForOkWithInfoMessageSeverity => OkWithInfoMessages.Any();

        public IEnumerable<string> OkWithInfoMessages
        {
            get
            {
                if ( Errors == null )
                {
                    return new string[0];
                }

                // Returns a deferred query, so it is re-evaluated against Errors each time it is
                // enumerated.
                return Errors
                    .Where(error => error.Severity == ConstantOkWithInfoMessageSeverity)
                    .Select(e => e.ErrorMessage);
            }
        }
    }
}
