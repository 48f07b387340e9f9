/*
 * Kind of input a generic text item expects, such as number or email.
 */
namespace RenroFen.ViewModels.Items
{
    public enum GenericTextItemInputType
    {
        Undefined,
        Text,
        Number,
        PhoneNumber,
        ZipCode,
        Email
    }
}
