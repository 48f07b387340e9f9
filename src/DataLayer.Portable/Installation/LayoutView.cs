/*
 * One layout view: whether the plastron is shown, and its dimension type.
 */
namespace DataLayer.Portable.Installation
{
	public class LayoutView
	{
		public bool IsWithPlastron { get; set; }

		public LayoutViewDimensionType LayoutViewDimensionType { get; set; }
	}
}
