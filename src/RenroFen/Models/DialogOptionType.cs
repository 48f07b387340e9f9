
/*
 * Dialog choices: OK, neutral and cancel, with Undefined as zero.
 */
namespace RenroFen.Models
{
    public enum DialogOptionType
    {
        Undefined,
        Ok,
        Neutral,
        Cancel
    }
}
