/*
 * Holds a product id and the quantity to add to the project.
 */
namespace RenroFen.Parameters
{
    public class AddValvovanProductToProjectParameter
    {
        public int Id { get; set; }

        public int Quantity { get; set; }
    }
}
