/*
 * Layout options listing the views to draw, each with its plastron and dimension settings.
 */
using System.Collections.Generic;
using DataLayer.Portable.Installation;

namespace DataLayer.Portable.Infrastructure
{
	public class LayoutDocumentOption : DocumentOption
	{
		public IEnumerable<LayoutView> LayoutViews { get; set; }
	}
}
