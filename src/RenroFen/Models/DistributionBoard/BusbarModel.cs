/*
 * Plain data model for a busbar, holding a product id, an order, a row count and orientation and
 * side flags.
 */
namespace RenroFen.Models.DistributionBoard
{
	public class BusbarModel
	{
		public int IdBusbarProduct { get; set; }

		public int Order { get; set; }

		public int RowCount { get; set; }

		public bool IsHorizontal { get; set; }

		public bool IsLeftSide { get; set; }
	}
}
