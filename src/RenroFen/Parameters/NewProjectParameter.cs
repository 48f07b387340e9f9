/*
 * Defines an empty type that carries no data at all.
 */
namespace RenroFen.Parameters
{
    public class NewProjectParameter
    {
    }
}
