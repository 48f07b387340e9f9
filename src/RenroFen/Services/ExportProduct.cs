/*
 * Plain data holder for one exported product: reference, numeric id, quantity and label.
 */
namespace RenroFen.Services
{
    public class ExportProduct
    {
        public string Reference { get; set; }
        public int Id { get; set; }
        public decimal Quantity { get; set; }
        public string Label { get; set; }
    }
}
