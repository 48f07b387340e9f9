/*
 * Reports a rule infringement as a message plus the index of the item at fault, where null stands
 * for no error and -1 for no specific item.
 */
namespace RenroFen.Models.HouseholdTrunking
{
    public class InfringementResult
    {
        /// <summary>
        /// In C# a constant of a class type can only be null, so this constant gives the null
        /// no-error result a readable name.
        /// </summary>
        public const InfringementResult ConstantNoError = null;
        public const int ConstantNoSpecificIndex = -1;

        public InfringementResult(int itemIndex, string message)
        {
            InfringmentItemIndex = itemIndex;
            InfringmentMessage = message;
        }
        public string InfringmentMessage { get; set; }
        public int InfringmentItemIndex { get; set; }
    }
}
