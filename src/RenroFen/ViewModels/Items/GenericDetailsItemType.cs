/*
 * Visual kind of a generic details item: arrow or burger; Undefined is default.
 */
namespace RenroFen.ViewModels.Items
{
    public enum GenericDetailsItemType
    {
        Undefined,
        Arrow,
        Burger
    }
}
