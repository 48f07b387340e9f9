using System;

namespace RenroFen.Attributes
{
	/// <summary>
	/// Represent the tab type attribute.
	/// </summary>
	public class TabTypeAttribute : Attribute
	{
		/// <summary>
		/// Gets or sets the type of the tab.
		/// </summary>
		/// <value>The type of the tab.</value>
		public TabType TabType { get; set; }
	}
}
