/*
 * Pairs two text inputs in one value type, copied on assignment.
 */
namespace RenroFen.Models
{
    public struct DoubleInput
    {
        public string FirstInput { get; set; }
        public string SecondInput { get; set; }
    }
}
