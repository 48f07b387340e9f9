/*
 * Plain data holder with six settable properties; Quantity is a non-nullable decimal that defaults
 * to 0, while both prices are nullable and default to null.
 */
namespace RenroFen.Services.Implementation.Projects
{
    class CsvContent
    {
        public decimal Quantity { get; set; }

        public string LocalReference { get; set; }

        public string SearchLabel { get; set; }

        public decimal? UnitPrice { get; set; }

        public decimal? TotalPrice { get; set; }

        public string Remarks { get; set; }
    }
}
