/*
 * Pairs an expected value with a FluentValidation severity.
 */
using FluentValidation;

namespace RenroFen.Models
{
    public class RuleModel<T>
    {
        public T ExpectedValue { get; set; }
        public Severity Severity { get; set; }
    }
}
