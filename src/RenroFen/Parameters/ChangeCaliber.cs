/*
 * Holds a product id, a nullable new caliber value and the source of the change.
 */
namespace RenroFen.Parameters
{
    public class ChangeCaliber
    {
        public int ProductId { get; set; }

        public decimal? NewCaliberValue { get; set; }

        public string SourceOfChange { get; set; }
    }
}
