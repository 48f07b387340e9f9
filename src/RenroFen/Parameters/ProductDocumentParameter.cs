/*
 * Identifies a product by its id and its reference, for its documents.
 */
namespace RenroFen.Parameters
{
    public class ProductDocumentParameter
    {
        public int Id { get; set; }

        public string ProductReference { get; set; }
    }
}
